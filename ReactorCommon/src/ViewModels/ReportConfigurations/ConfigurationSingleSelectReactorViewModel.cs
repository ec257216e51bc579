/*
 * A single-choice reactor picker that keeps at most one item selected and remembers it by Imei.
 * Prepare takes a title and an earlier Imei, and UpdateSelecting, after the base refresh, applies
 * that Imei to the matching item in ItemsSource. Done closes with a Result carrying SelectedImei,
 * while the back action closes with no result.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.Services;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationSingleSelectReactorViewModel : BaseConfigurationSelectReactorViewModel
    {
        public ConfigurationSingleSelectReactorViewModel(ReportService reportService,
            IDialogService dialogService,
            FilterService filterService) : base(reportService, dialogService, filterService)
        {
        }

        #region Properties

        public string SelectedImei { get; set; }

        #endregion

        #region Overrides

        protected override void UpdateSelecting()
        {
            base.UpdateSelecting();

            // Skipped when no Imei is stored or the list is empty, so a stored Imei survives an
            // empty list.
            if (!string.IsNullOrEmpty(SelectedImei) && ItemsSource.Any())
            {
                var reactorSelectItem = ItemsSource.FirstOrDefault(r => r.Imei == SelectedImei);
                if (reactorSelectItem != null)
                {
                    // Select toggles, so an item already marked Selected would be deselected here.
                    Select(reactorSelectItem);
                }
                else
                {
                    // An Imei with no matching item is dropped, so Done cannot return it.
                    SelectedImei = null;
                }
            }
        }

        protected override void Done()
        {
            base.Done();

            NavigationService.Close(this, new Result(SelectedImei));
        }

        protected override async void Select(ReactorSelectItem selectedItem)
        {
            base.Select(selectedItem);

            // An item without access only raises an alert, naming its company when one is set. The
            // selection and SelectedImei stay as they were.
            if (!selectedItem.HasAccess)
            {
                var msg = string.IsNullOrEmpty(selectedItem.CompanyName) ? StringRes.GetAccessReport : string.Format(StringRes.CompAccessOnly, selectedItem.CompanyName);

                await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, msg, StringRes.OK));
                return;
            }

            // Tapping the chosen item again clears the choice, so Done may return a null Imei.
            if (selectedItem.Selected)
            {
                selectedItem.Selected = false;
                SelectedImei = null;
            }
            else
            {
                // Every other item is cleared first, which keeps the choice to a single item.
                foreach (var item in ItemsSource.Where(x => x != selectedItem))
                {
                    item.Selected = false;
                }

                selectedItem.Selected = true;
                SelectedImei = selectedItem.Imei;
            }
        }

        public override void Prepare(object parameter)
        {
            if (parameter is Parameter param)
            {
                PageTitle = param.Title;
                SelectedImei = param.SelectedImei;
            }
        }

        public override async Task<bool> OnBackPressed()
        {
            // Closing without a Result gives the caller no Imei, unlike Done.
            return await NavigationService.Close(this);
        }

        #endregion

        /// <summary>
        /// Input for Prepare. Any other parameter type leaves the title and the Imei unset.
        /// </summary>
        public class Parameter
        {
            public Parameter(string title, string selectedImei)
            {
                Title = title;
                SelectedImei = selectedImei;
            }

            public string SelectedImei { get; }

            public string Title { get; }
        }

        public class Result
        {
            public Result(string selectedImei)
            {
                SelectedImei = selectedImei;
            }

            public string SelectedImei { get; }
        }
    }
}
