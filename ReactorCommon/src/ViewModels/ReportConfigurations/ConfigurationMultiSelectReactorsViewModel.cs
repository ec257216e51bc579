/*
 * Runs a reactor picker for report configuration, where the user toggles reactors and the screen
 * closes with their IMEIs once the count is within optional bounds. Prepare must run first: it
 * sets the title, the bounds, the toast text and the starting IMEI list. UpdateSelecting then
 * either resets the selection under the default filter or re-marks items from that list. Select
 * keeps SelectedImeis and each item's Selected flag changing together. Done checks the count with
 * Validate and then either closes with a Result or shows the toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    /// <summary>
    /// Holds the count bounds and toast text from Prepare, and keeps the chosen IMEIs in
    /// SelectedImeis.
    /// </summary>
    public class ConfigurationMultiSelectReactorsViewModel : BaseConfigurationSelectReactorViewModel
    {
        private int? _minCount;
        private int? _maxCount;
        private string _validationMessage;

        public ConfigurationMultiSelectReactorsViewModel(ReportService reportService,
            IDialogService dialogService, FilterService filterService) : base(reportService, dialogService, filterService)
        {
        }

        public List<string> SelectedImeis { get; set; } = new List<string>();

        /// <summary>
        /// If the current filter's Id differs from the default filter's Id (null-safe on both
        /// sides), the filter is reset to the default. The selection is then cleared and every
        /// accessible item is selected through Select. For those items Select never reaches its
        /// await, so each one is selected before the loop moves on. With the default filter already
        /// active, items whose Imei is in SelectedImeis are only re-flagged, and IMEIs with no
        /// matching item stay in the list.
        /// </summary>
        protected override void UpdateSelecting()
        {
            base.UpdateSelecting();
            if (CurrentFilter?.Id != _filterService.DefaultFilter?.Id)
            {
                CurrentFilter = _filterService.DefaultFilter;
                SelectedImeis.Clear();
                foreach (var item in ItemsSource)
                {
                    if (item.HasAccess)
                    {
                        Select(item);
                    }
                }
            }
            else
            {
                foreach (var imei in SelectedImeis)
                {
                    var reactorItem = ItemsSource.FirstOrDefault(i => i.Imei == imei);
                    if (reactorItem != null)
                    {
                        reactorItem.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// A failed check keeps the screen open and only shows the toast text given in Prepare.
        /// </summary>
        protected override async void Done()
        {
            base.Done();
            if (Validate())
            {
                await NavigationService.Close(this, new Result(SelectedImeis));
                return;
            }

            _dialogService.ShowToast(_validationMessage);
        }

        /// <summary>
        /// Items without access only get an alert, naming the company when CompanyName is set.
        /// Otherwise, whether the IMEI is in SelectedImeis decides the toggle, not the item's
        /// Selected flag.
        /// </summary>
        protected override async void Select(ReactorSelectItem selectedItem)
        {
            if (!selectedItem.HasAccess)
            {
                var message = string.IsNullOrEmpty(selectedItem.CompanyName)
                    ? StringRes.GetAccessReport
                    : string.Format(StringRes.CompAccessOnly, selectedItem.CompanyName);
                await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                    message, StringRes.OK));
                return;
            }

            if (SelectedImeis.Contains(selectedItem.Imei))
            {
                selectedItem.Selected = false;
                SelectedImeis.Remove(selectedItem.Imei);
            }
            else
            {
                selectedItem.Selected = true;
                SelectedImeis.Add(selectedItem.Imei);
            }
        }

        public override void Prepare(object parameter)
        {
            if (parameter is Parameter args)
            {
                PageTitle = args.Title;
                _minCount = args.MinCount;
                _maxCount = args.MaxCount;
                _validationMessage = args.ValidationMessage;
                // The caller's list object becomes the working selection, so Select adds to and
                // removes from that same list.
                SelectedImeis = args.SelectedImeiList;
            }
        }

        /// <summary>
        /// A null bound is skipped. For example, with min 1 and max 3, counts of 0 and 4 fail and 2
        /// passes.
        /// </summary>
        public bool Validate()
        {
            if (_minCount.HasValue && SelectedImeis.Count < _minCount)
            {
                return false;
            }

            if (_maxCount.HasValue && SelectedImeis.Count > _maxCount)
            {
                return false;
            }

            return true;
        }

        public class Parameter
        {
            public List<string> SelectedImeiList { get; }
            public string Title { get; }
            public int? MinCount { get; }
            public int? MaxCount { get; }
            public string ValidationMessage { get; }

            public Parameter(string title, List<string> selectedImeiList,
                int? minCount, int? maxCount, string validationMessage)
            {
                Title = title;
                MinCount = minCount;
                MaxCount = maxCount;
                ValidationMessage = validationMessage;
                // A null list becomes an empty one, so the view model can call Contains, Add and
                // Clear on it without a null check.
                SelectedImeiList = selectedImeiList ?? new List<string>();
            }
        }

        public class Result
        {
            public List<string> SelectedImeis { get; }

            public Result(List<string> selectedImeis)
            {
                SelectedImeis = selectedImeis;
            }
        }
    }
}
