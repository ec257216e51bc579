// Stand-in for MvvmCross (not served here): observable collection with bulk replace.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace MvvmCross.ViewModels
{
    /// <summary>Observable collection whose contents can be replaced with one Reset notification.</summary>
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public void ReplaceWith(IEnumerable<T> items)
        {
            CheckReentrancy();
            var newItems = items.ToList();
            Items.Clear();
            foreach (var item in newItems)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
