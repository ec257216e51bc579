/*
 * Runs a single-choice list of strings. Selecting an item clears the flags on all others, and
 * selecting it again clears the choice. SelectedItemIndex holds the chosen position in
 * ItemsSource, or null. DoneCommand logs a SelectReport analytics event with the chosen item's
 * title when there is a choice, then closes with a Result carrying the index. The back button
 * closes with no result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Interfaces;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationSingleSelectViewModel : BaseViewModel
    {
        private readonly IAnalytics _analytics;
        private MvxCommand<BaseSelectItem> _selectCommand;
        private IMvxCommand _doneCommand;

        public List<BaseSelectItem> ItemsSource { get; } = new List<BaseSelectItem>();

        public ConfigurationSingleSelectViewModel(IAnalytics analytics)
        {
            _analytics = analytics;
        }

        public MvxCommand<BaseSelectItem> SelectCommand => _selectCommand ?? (_selectCommand = new MvxCommand<BaseSelectItem>(Select));

        /// <summary>
        /// The index is checked for null before indexing ItemsSource, so closing with nothing
        /// selected logs no event and returns a null index.
        /// </summary>
        public IMvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(() =>
        {
            if (SelectedItemIndex != null)
            {
                _analytics.LogEvent("SelectReport", new Dictionary<object, object> {{"ReportName", ItemsSource[(int) SelectedItemIndex].Title}});
            }
            NavigationService.Close(this, new Result(SelectedItemIndex));
        }));

        public int? SelectedItemIndex { get; set; }

        /// <summary>
        /// Tapping the item that is already flagged clears the choice and stops there. Otherwise
        /// every other item is unflagged before the tapped one is flagged, so at most one item
        /// stays selected.
        /// </summary>
        private void Select(BaseSelectItem selectedItem)
        {
            if (selectedItem.Selected)
            {
                selectedItem.Selected = false;
                SelectedItemIndex = null;
                return;
            }

            foreach (var item in ItemsSource.Where(x => x != selectedItem))
            {
                item.Selected = false;
            }

            selectedItem.Selected = true;

            // The index comes from IndexOf on the same list that DoneCommand reads the title from.
            SelectedItemIndex = ItemsSource.IndexOf(selectedItem);
        }

        public override void Prepare(object parameter)
        {
            if (parameter is Parameter args)
            {
                PageTitle = args.Title;
                ItemsSource.AddRange(args.Source.Select(s => new BaseSelectItem(s)));
                RaisePropertyChanged(() => ItemsSource);

                if (args.SelectedItemIndex.HasValue)
                {
                    // Preselection goes through Select. The items are newly built in Prepare, so
                    // this item is expected to be unflagged and takes the selecting branch. The
                    // index must be within the range of Source.
                    Select(ItemsSource[args.SelectedItemIndex.Value]);
                }
            }
        }

        /// <summary>
        /// Closes without a Result object, unlike DoneCommand.
        /// </summary>
        public override async Task<bool> OnBackPressed()
        {
            return await NavigationService.Close(this);
        }

        public class Parameter
        {
            public List<string> Source { get; }
            public int? SelectedItemIndex { get; }
            public string Title { get; }

            public Parameter(string title, List<string> source, int? selectedItemIndex)
            {
                Title = title;
                Source = source;
                SelectedItemIndex = selectedItemIndex;
            }
        }

        public class Result
        {
            public int? SelectedItemIndex { get; }

            public Result(int? selectedItemIndex)
            {
                SelectedItemIndex = selectedItemIndex;
            }
        }
    }
}
