/*
 * Extends ObservableCollection with batch operations that change the underlying Items list
 * directly and raise one CollectionChanged event per batch instead of one per item. Range methods
 * drop repeats and items already present. Mutating methods take a recursive write lock through
 * LockSemaphore; with skipEvent the method releases it itself, otherwise it stays held until
 * ReleaseSemaphore is called. ReplaceRange calls InsertRange and RemoveRange with skipEvent set,
 * so only its own Replace event is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Reactor.Common.Infrastructure
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
        where T : class
    {
        /// <summary>
        /// SupportsRecursion lets the same thread re-enter the write lock, as happens when
        /// ReplaceRange, already holding it, calls InsertRange or RemoveRange.
        /// </summary>
        ReaderWriterLockSlim _semaphore = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        readonly object _lockObject = new object();

        #region Constructors

        public ObservableRangeCollection() : base()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        #endregion

        #region Methods

        public void ReleaseSemaphore()
        {
            // IsWriteLockHeld is checked because ExitWriteLock throws if the current thread does
            // not hold the lock; with recursion, each call exits only one level.
            lock(_lockObject)
            {
                if(_semaphore.IsWriteLockHeld)
                {
                    _semaphore.ExitWriteLock();
                }
            }
        }

        public void LockSemaphore([CallerMemberName]string name = "")
        {
            lock(_lockObject)
            {
                // Returns after at most 500 ms, without reporting whether the lock was taken.
                _semaphore.TryEnterWriteLock(500);
            }
        }

        public new IEnumerator<T> GetEnumerator()
        {
            // Enumerates a copy of Items, so the collection can change during a foreach. Being a
            // new method, it is used only when the variable's static type is
            // ObservableRangeCollection.
            return new List<T>(Items).GetEnumerator();
        }

        public new void SetItem(int index, T item)
        {
            // Makes the protected base SetItem public; it replaces the item and raises a Replace
            // event.
            base.SetItem(index, item);
        }

        public void InsertOrReplace(T item, Func<T, bool> predicate, int insertPosition = -1)
        {
            // The first item matching predicate is replaced in place; if none matches, -1 means
            // append at the end, e.g. position 0 in an empty collection.
            var existItem = Items.FirstOrDefault(predicate);
            if(existItem != null)
            {
                SetItem(Items.IndexOf(existItem), item);
            }
            else
            {
                if(insertPosition == -1)
                {
                    insertPosition = Items.Count;
                }
                Insert(insertPosition, item);
            }
        }

        public void Replace(T item, T newItem)
        {
            // Does nothing when item is absent.
            int index = Items.IndexOf(item);
            if(index >= 0)
                SetItem(index, newItem);
        }

        /// <summary>
        /// Overwrites the items in place, pairing one removed item with one new item. Extra new
        /// items are then inserted after the last overwritten one, or leftover old items removed.
        /// Finally, a single Replace event is raised at the start position.
        /// </summary>
        public void ReplaceRange(IEnumerable<T> collectionToRemove, IEnumerable<T> collectionToInsert, T insertAfter = null)
        {
            LockSemaphore();

            var startPosition = 0;

            var itemsToInsert = collectionToInsert.ToList();
            var itemsToRemove = collectionToRemove.ToList();

            if(insertAfter != null)
            {
                // If insertAfter is not in the collection, IndexOf gives -1 and the start becomes
                // 0.
                startPosition = IndexOf(insertAfter) + 1;
            }
            else
            {
                // Otherwise the start is the position of the first item, in collection order, that
                // is also to be removed, or 0 if there is none.
                foreach(var item in Items)
                {
                    if(itemsToRemove.Contains(item))
                    {
                        startPosition = IndexOf(item);
                        break;
                    }
                }
            }

            int count = 0;

            for(count = 0; count < itemsToInsert.Count; count++)
            {
                // Once removals run out, the remaining new items are inserted below. E.g. removing
                // [a, b] and inserting [x, y, z] overwrites a with x and b with y, then inserts z
                // after y. Removing [a, b, c] and inserting [x] overwrites a and removes b and c.
                if(itemsToRemove.Count <= count)
                    break;

                // Each removed item is overwritten in its own place, wherever it sits.
                Items[IndexOf(itemsToRemove[count])] = itemsToInsert[count];
            }

            if(itemsToInsert.Count > count)
            {
                // With nothing overwritten (no items to remove), the new items go in at
                // startPosition.
                InsertRange(count > 0 ? IndexOf(itemsToInsert[count - 1]) + 1 : startPosition, itemsToInsert.Skip(count), true);
            }
            else if(itemsToRemove.Count > count)
            {
                RemoveRange(itemsToRemove.Skip(count), true);
            }

            // Re-enumerates the original arguments, so the event lists every given item, even ones
            // skipped as repeats.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, collectionToInsert.ToList(), collectionToRemove.ToList(), startPosition));
        }

        public int InsertRange(T elem, IEnumerable<T> collection)
        {
            // Inserts right after elem; an absent elem gives IndexOf -1, so the block goes to the
            // start.
            return InsertRange(IndexOf(elem) + 1, collection);
        }

        public int InsertRange(int startIndex, IEnumerable<T> collection, bool skipEvent = false)
        {
            // Distinct also drops repeats within the argument, e.g. [x, x, y] inserts x and y once
            // each.
            var collectionToInsert = collection.Distinct().Where(item => !Items.Contains(item)).ToList();

            // With nothing to insert, no lock is taken and startIndex is returned unchanged.
            if(collectionToInsert.Any())
            {
                LockSemaphore();

                // Items already in the collection were left out above, so the index advances only
                // with an inserted item.
                for(int i = startIndex; i < collectionToInsert.Count + startIndex; i++)
                {
                    Items.Insert(i, collectionToInsert[i - startIndex]);
                }

                if(!skipEvent)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collectionToInsert, startIndex));
                }
                else
                {
                    ReleaseSemaphore();
                }
            }
            // Returns the index just after the inserted block.
            return startIndex + collectionToInsert.Count;
        }

        public void AddRange(IEnumerable<T> collection)
        {
            // Only the items not yet in the collection are added and reported.
            collection = collection.Distinct().Where(item => !Items.Contains(item)).ToList();
            if(collection.Any())
            {
                LockSemaphore();

                foreach(var item in collection)
                {
                    Items.Add(item);
                }

                // This Add event carries no index, though the items were appended at the end.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection.ToList()));
            }
        }

        public void RemoveRange(IEnumerable<T> collection, bool skipEvent = false)
        {
            // Items not present are ignored, and the rest are ordered by their current index so
            // that the first and last positions can be compared.
            var itemsToRemove = collection.Distinct().Where(Items.Contains).OrderBy(Items.IndexOf).ToList();

            if(itemsToRemove.Any())
            {
                LockSemaphore();

                // The event reports the index of the first removed item, as it stood before any
                // removal; items not in one block are reported as a reset.
                var index = Items.IndexOf(itemsToRemove.FirstOrDefault());
                // E.g. with Items [a, b, c, d], removing [c, b] gives 2 - 1 == 1, one block, so a
                // Remove event is raised at 1. Removing [a, c] gives 2 - 0 != 1, so a Reset is
                // raised.
                var inOneBlock = Items.IndexOf(itemsToRemove.Last()) - index == itemsToRemove.Count - 1;

                foreach(var item in itemsToRemove)
                {
                    Items.Remove(item);
                }

                if(!skipEvent)
                {
                    OnCollectionChanged(inOneBlock ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, itemsToRemove, index) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
                else
                {
                    ReleaseSemaphore();
                }
            }
        }

        /// <summary>
        /// Hides the base Remove, so it applies only through this static type. It takes the write
        /// lock before RemoveAt raises its event, and it returns false when item is absent.
        /// </summary>
        public new bool Remove(T item)
        {
            int index = IndexOf(item);
            if(index >= 0)
            {
                LockSemaphore();
                RemoveAt(index);
            }
            return index != -1;
        }

        #endregion
    }
}
