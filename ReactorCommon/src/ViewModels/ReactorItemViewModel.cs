/*
 * Represents one reactor card on the dashboard list. One constructor builds it from a stored
 * ReactorModel and always yields a disabled, deletable card with placeholder figures. The other
 * builds it from a dashboard model and either disables it for no access or an invalid key, or
 * fills in the three daily figures and their units. The list's sort type decides which figure cell
 * is highlighted. The lazily created commands forward a click to the list's shared command or open
 * authorization selection for this IMEI.
 */
using System.Threading.Tasks;
using Reactor.Common.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Galbenix.Reactor.Models.Reactor;
using System;

namespace Reactor.Common.ViewModels
{
    public class ReactorItemViewModel : MvxNotifyPropertyChanged
    {
        readonly SortType _sortType;

        /// <summary>
        /// Shared command owned by the list; the card passes itself as the argument.
        /// </summary>
        readonly IMvxAsyncCommand<ReactorItemViewModel> _actionClickCommand;
        MvxAsyncCommand _clickCommand;
        IMvxCommand _assignReactorCommand;
        IMvxCommand _getControlReactorCommand;


        public ReactorItemViewModel(ReactorModel dbReactorModel, IMvxAsyncCommand<ReactorItemViewModel> actionClickCommand)
        {
            _actionClickCommand = actionClickCommand;

            Imei = dbReactorModel.IMEI;
            Key = dbReactorModel.DeviceKey;
            Name = dbReactorModel.DeviceDataModel.SystemName;
            SystemType = string.Empty;
            SystemFamily = dbReactorModel.DeviceDataModel.SystemFamily;

            // Cards from stored data are always marked KeyInvalid and disabled. _sortType keeps
            // its default value, which GetHighlightedType never consults because the card is
            // disabled.
            ReactorCurrentStatus = ReactorCurrentStatus.KeyInvalid;
            CanBeDeleted = true;

            SetDisableValues();
            IsDisableReactor = true;
        }

        public ReactorItemViewModel(DashboardReactorModel reactorModel, SortType sortType, IMvxAsyncCommand<ReactorItemViewModel> actionClickCommand)
        {
            _sortType = sortType;
            _actionClickCommand = actionClickCommand;

            Imei = reactorModel.Imei;
            Key = reactorModel.Key;
            Name = reactorModel.Name;
            SystemType = reactorModel.SystemType;
            SystemFamily = reactorModel.SystemFamily;

            ReactorCurrentStatus = reactorModel.CurrentStatus;

            // Deletable unless the active company owns this reactor. Example: active company id C1
            // and reactor company C1 gives false, while no active company, or C2, gives true.
            CanBeDeleted = !UserSettingsService.Instance.HasActiveCompany || UserSettingsService.Instance.ActiveCompanyProfile?.CompanyId != reactorModel.Details.CompanyId;

            CompanyName = reactorModel.Details.CompanyName;
            IsCompanyReactor = reactorModel.Details.IsCompanyReactor;

            ShowNoControl = !reactorModel.Details.HasUserControl;
            ShowNoAccess = reactorModel.Details.NoAccess;

            // Both early returns leave the unit strings null and keep the placeholder values.
            if (ShowNoAccess)
            {
                // Without access, an IMEI label replaces the name.
                Name = $"{StringRes.IMEI}: {Imei}";
                SetDisableValues();
                IsDisableReactor = true;
                return;
            }

            if (ReactorCurrentStatus == ReactorCurrentStatus.KeyInvalid)
            {
                Name = reactorModel.Details.Name;
                SetDisableValues();
                IsDisableReactor = true;
                return;
            }

            DailyPowerOnTimeUnit = reactorModel.DailyPowerOnTime.Units.ToUnitShortFormLocalizedString().ToUpper();
            ActualSprayTimeUnit = reactorModel.ActualSprayTime.Units.ToUnitShortFormLocalizedString().ToUpper();
            DailyMaterialUsageUnit = reactorModel.DailyMaterialUsage.Units.ToUnitShortFormLocalizedString().ToUpper();

            // Time figures get one decimal, so 3.46 becomes 3.5 with the current culture's
            // separator. Material usage uses the default formatting.
            DailyPowerOnTimeValue = reactorModel.DailyPowerOnTime.Value.ToString("0.0");
            ActualSprayTimeValue = reactorModel.ActualSprayTime.Value.ToString("0.0");
            DailyMaterialUsageValue = reactorModel.DailyMaterialUsage.Value.ToString();

            IsDisableReactor = false;
        }

        /// <summary>
        /// Created once on first access; it forwards only when the shared command's CanExecute
        /// allows this card.
        /// </summary>
        public IMvxAsyncCommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxAsyncCommand(async () =>
        {
            if (_actionClickCommand.CanExecute(this))
                await _actionClickCommand.ExecuteAsync(this);
        }));

        public IMvxCommand GetControlReactorCommand  => _getControlReactorCommand ?? (_getControlReactorCommand = new MvxAsyncCommand(async () => await GetControl()));
        public IMvxCommand AssignReactorCommand => _assignReactorCommand ?? (_assignReactorCommand = new MvxAsyncCommand(async () => await AssignReactor()));

        public string Imei { get; }
        public string Key { get; }

        public string CompanyName { get; }
        public bool IsCompanyReactor { get; }

        public bool CanBeDeleted { get; }

        public bool ShowNoControl { get; }
        public bool ShowTooltipAssignButton => !IsCompanyReactor;

        public bool ShowNoAccess { get; }

        /// <summary>
        /// Reduces to: signed in with an active company, or a company reactor whatever the sign-in
        /// state. In either case the key must not be invalid.
        /// </summary>
        public bool ShowMoreActionsButton => (UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.HasActiveCompany || (UserSettingsService.Instance.IsSignIned && IsCompanyReactor) || (!UserSettingsService.Instance.IsSignIned && IsCompanyReactor)) && ReactorCurrentStatus != ReactorCurrentStatus.KeyInvalid;

        public ReactorCurrentStatus ReactorCurrentStatus { get; }

        public string Name { get; }
        public string SystemType { get; }
        public ReactorSystemFamily SystemFamily { get; }

        public string DailyPowerOnTimeValue { get; set; }
        public string DailyPowerOnTimeUnit { get; }

        public string ActualSprayTimeValue { get; set; }
        public string ActualSprayTimeUnit { get; }

        public string DailyMaterialUsageValue { get; set; }
        public string DailyMaterialUsageUnit { get; }

        public string ReactorCurrentStatusDisplay
        {
            get
            {
                var message = string.Empty;

                // Only KeyInvalid produces a label; every other status gives an empty string.
                if (ReactorCurrentStatus == ReactorCurrentStatus.KeyInvalid)
                    message = StringRes.KeyInvalid;

                return message.ToUpper();
            }
        }

        public bool IsDisableReactor { get; set; }

        public enum HighlightedType
        {
            Sorted,
            Normal,
            Disabled
        };

        public HighlightedType DailyPowerOnTimeCellType => GetHighlightedType(SortType.DailyPowerOnTime);
        public HighlightedType ActualSprayTimeCellType => GetHighlightedType(SortType.ActualSprayTime);
        public HighlightedType DailyMaterialUsageCellType => GetHighlightedType(SortType.DailyMaterialUsage);

        /// <summary>
        /// Disabled wins over sorting; otherwise only the cell matching the list's sort type is
        /// Sorted. Example: sorting by ActualSprayTime on an enabled card gives Sorted for that
        /// cell and Normal for the other two.
        /// </summary>
        private HighlightedType GetHighlightedType(SortType type)
        {
            if (IsDisableReactor)
                return HighlightedType.Disabled;

            if (!IsDisableReactor && _sortType == type)
                return HighlightedType.Sorted;
            return HighlightedType.Normal;
        }

        /// <summary>
        /// Placeholders for cards that have no usable figures.
        /// </summary>
        void SetDisableValues()
        {
            DailyPowerOnTimeValue = "--.-";
            ActualSprayTimeValue = "--.-";
            DailyMaterialUsageValue = "---.-";
        }

        /// <summary>
        /// Opens authorization selection in the company-reactor flow; AssignReactor differs only by
        /// using the default flow.
        /// </summary>
        async Task GetControl()
        {
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<SelectAuthorizationMethodViewModel, AuthorizationParameter>(new AuthorizationParameter(AuthorizationFlow.AuthorizeCompanyReactor, SystemFamily, Imei));
        }

        async Task AssignReactor()
        {
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<SelectAuthorizationMethodViewModel, AuthorizationParameter>(new AuthorizationParameter(AuthorizationFlow.Default, SystemFamily, Imei));
        }
    }
}
