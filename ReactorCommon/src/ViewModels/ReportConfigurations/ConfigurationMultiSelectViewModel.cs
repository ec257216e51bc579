/*
 * Runs a multi-select list of plain strings. Each string is wrapped in a BaseSelectItem, and the
 * choice is tracked as positions in ItemsSource, not as values. Prepare fills the items and the
 * starting selection. SelectCommand toggles items by index, and DoneCommand closes with the index
 * list only when its count is within the optional min and max bounds. Otherwise it shows the toast
 * text given in Prepare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Reactor.Common.Helpers;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationMultiSelectViewModel : BaseViewModel
    {
        private MvxCommand<BaseSelectItem> _selectCommand;
        private MvxCommand _doneCommand;
        private readonly IDialogService _dialogService;
        private int? _minCount;
        private int? _maxCount;
        private string _validationMessage;

        /// <summary>
        /// Filled only by Prepare, and the list instance never changes, so the index stored for an
        /// item stays valid while the screen is open.
        /// </summary>
        public List<BaseSelectItem> ItemsSource { get; } = new List<BaseSelectItem>();
        public List<int> SelectedItemsIndexes { get; set; } = new List<int>();

        public ConfigurationMultiSelectViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public MvxCommand<BaseSelectItem> SelectCommand =>
            _selectCommand ?? (_selectCommand = new MvxCommand<BaseSelectItem>(Select));

        public MvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Done));

        private async void Done()
        {
            if (Validate())
            {
                await NavigationService.Close(this, new Result(SelectedItemsIndexes));
                return;
            }

            _dialogService.ShowToast(_validationMessage);
        }

        /// <summary>
        /// The item's position from IndexOf is the key. If that index is already in
        /// SelectedItemsIndexes, the item is unflagged and removed. Otherwise it is flagged and its
        /// index is appended, so the result lists indexes in the order they were tapped.
        /// </summary>
        private void Select(BaseSelectItem selectedItem)
        {
            var index = ItemsSource.IndexOf(selectedItem);
            if (SelectedItemsIndexes.Contains(index))
            {
                selectedItem.Selected = false;
                SelectedItemsIndexes.Remove(index);
                return;
            }

            selectedItem.Selected = true;
            SelectedItemsIndexes.Add(index);
        }

        public override void Prepare(object parameter)
        {
            if (parameter is Parameter args)
            {
                PageTitle = args.Title;
                _minCount = args.MinCount;
                _maxCount = args.MaxCount;
                _validationMessage = args.ValidationMessage;
                // Appends one item per source string in source order, so index i of ItemsSource
                // matches index i of args.Source.
                ItemsSource.AddRange(args.Source.Select(s => new BaseSelectItem(s)));
                // ItemsSource is a plain List, so bindings are told about the new contents
                // explicitly.
                RaisePropertyChanged(() => ItemsSource);

                // Each preselected index must be within the range of Source, because it is used
                // directly as a list index.
                foreach (var itemIndex in args.SelectedItemsIndexes)
                {
                    ItemsSource[itemIndex].Selected = true;
                    SelectedItemsIndexes.Add(itemIndex);
                }
            }
        }

        /// <summary>
        /// Null bounds are not checked. For example, with min 2 and no max, one selected index
        /// fails and five pass.
        /// </summary>
        public bool Validate()
        {
            if (_minCount.HasValue && SelectedItemsIndexes.Count < _minCount)
            {
                return false;
            }

            if (_maxCount.HasValue && SelectedItemsIndexes.Count > _maxCount)
            {
                return false;
            }

            return true;
        }

        public class Parameter
        {
            public List<int> SelectedItemsIndexes { get; }
            public string Title { get; }
            public List<string> Source { get; }
            public int? MinCount { get; }
            public int? MaxCount { get; }
            public string ValidationMessage { get; }

            public Parameter(string title, List<string> source, List<int> selectedItemsIndexes,
                int? minCount, int? maxCount, string validationMessage)
            {
                Title = title;
                Source = source;
                MinCount = minCount;
                MaxCount = maxCount;
                ValidationMessage = validationMessage;
                // A null index list becomes an empty one, so Prepare's loop preselects nothing.
                SelectedItemsIndexes = selectedItemsIndexes ?? new List<int>();
            }
        }

        public class Result
        {
            public List<int> SelectedItemsIndexes { get; }

            public Result(List<int> selectedItemsIndexes)
            {
                SelectedItemsIndexes = selectedItemsIndexes;
            }
        }
    }
}
