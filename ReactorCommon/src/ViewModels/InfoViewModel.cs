/*
 * Shows the stored details of one reactor as a list of items and lets the user rename it. Prepare
 * takes the IMEI and the edit flag. Initialize then logs an analytics event, looks the reactor up
 * in the local database by that IMEI and builds the list. A rename reads the first list item,
 * sends the new name to the device and, on success, saves the reactor locally and closes with the
 * name as the result. The IMEI and edit flag are written to the state bundle so the screen can be
 * rebuilt after its process is restored.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class InfoViewModel : BaseViewModelNew<InfoParameter, InfoResult>
    {
        private readonly IDeviceDataManager _deviceManager;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;
        private string _imei;
        private ReactorModel _reactor;
        private MvxCommand _changeRecatorNameCommand;

        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public IMvxCommand ChangeReactorNameCommand => _changeRecatorNameCommand ?? (_changeRecatorNameCommand = new MvxCommand(ChangeReactorName));

        /// <summary>
        /// The name item must stay at index 0, because ChangeReactorName reads the new name from
        /// there.
        /// </summary>
        public MvxObservableCollection<InfoItemViewModel> InfoSource { get; set; } = new MvxObservableCollection<InfoItemViewModel>();

        public InfoViewModel(
            IDeviceDataManager deviceManager,
            IDialogService dialogService,
            IMvxNavigationService navigationService)
        {
            PageTitle = StringRes.Information;
            _deviceManager = deviceManager;
            _dialogService = dialogService;
            _navigationService = navigationService;
        }

        public bool CanEdit { get; set; }

        /// <summary>
        /// Prepare runs before Initialize, so _imei is already set when the database lookup runs.
        /// </summary>
        public override void Prepare(InfoParameter parameter)
        {
            _imei = parameter.Imei;
            CanEdit = parameter.CanEdit;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            var logger = Mvx.IoCProvider.Resolve<IAnalytics>();
            logger.LogEvent(AnalyticsEvents.OPEN_INFORMATION_SCREEN);

            // Gives null when no reactor has this IMEI. MakeInfoList handles that case by showing
            // an error dialog and closing the screen.
            _reactor = _deviceManager.FindReactorInDatabase(_imei);

            MakeInfoList();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data[nameof(_imei)] = _imei;
            // Bundle values are strings, so the flag is stored as "True" or "False".
            // ReloadFromBundle turns it back into a bool with Convert.ToBoolean.
            bundle.Data[nameof(CanEdit)] = CanEdit.ToString();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _imei = state.Data[nameof(_imei)];
            CanEdit = Convert.ToBoolean(state.Data[nameof(CanEdit)]);
        }

        private async void MakeInfoList()
        {
            if (_reactor == null)
            {
                await _dialogService.ShowAsync(new DialogViewModel(
                    StringRes.ReactorInfoError,
                    "",
                    StringRes.OK,
                    "",
                    ""));

                NavigationService.Close(this);
                return;
            }

            // Joins the localized volume, temperature and pressure unit names into one line,
            // separated by comma and space.
            var units = $"{_reactor.DeviceDataModel.UnitsVolume.ToLocalizedString()}, " +
                $"{_reactor.DeviceDataModel.UnitsTemperature.ToLocalizedString()}, " +
                $"{_reactor.DeviceDataModel.UnitsPressure.ToLocalizedString()}";

            var systemSerialNumber = _reactor.DeviceDataModel.SystemSerialNumber;
            if (string.IsNullOrEmpty(systemSerialNumber))
            {
                systemSerialNumber = " ";
            }

            // Only the name row depends on CanEdit, so it is the only value the user can edit.
            var infoViewModels = new List<InfoItemViewModel>
            {
                new InfoItemViewModel(InfoSectionType.Name, _reactor.DeviceDataModel.SystemName){Enabled = CanEdit},
                new InfoItemViewModel(InfoSectionType.Model, _reactor.DeviceDataModel.SystemType),
                new InfoItemViewModel(InfoSectionType.SerialNumber, systemSerialNumber),
                new InfoItemViewModel(InfoSectionType.Imai, _reactor.IMEI),
                new InfoItemViewModel(InfoSectionType.Units, units, 1)
            };

            InfoSource.ReplaceWith(infoViewModels);
        }

        private async void ChangeReactorName()
        {
            var newName = InfoSource[0].Value;
            // A blank or whitespace-only name is not sent. The list is rebuilt from the stored
            // reactor instead, which puts the current name back in the field.
            if (string.IsNullOrWhiteSpace(newName))
            {
                MakeInfoList();
                RaisePropertyChanged(() => InfoSource);

                return;
            }

            // Ignores a second tap while a send is in progress, before the finally block below can
            // clear IsLoading.
            if (IsLoading) return;

            try
            {
                IsLoading = true;

                var model = _reactor.DeviceDataModel;

                // The name is trimmed before it is sent. The model's current command is set to the
                // system-name value before it goes to SendDeviceData.
                model.SystemName = newName.Trim();
                model.CurrentCommand.SetValue(SetpointCommand.StringSystemName);

                var deviceToken = AuthorizationHelper.GetDeviceToken(_reactor.IMEI, _reactor.DeviceKey);
                var updateResult = await _deviceManager.SendDeviceData(deviceToken, model, CancellationToken.None);

                // Only Success and NoInternet have branches. Any other state leaves the screen
                // open and shows no message.
                switch (updateResult.ErrorState)
                {
                    case ErrorState.Success:

                        _reactor.DeviceDataModel = model;
                        _deviceManager.UpdateReactor(_reactor);

                        // The caller gets the trimmed name through InfoResult.
                        await _navigationService.Close(this, new InfoResult
                        {
                            ReactorName = model.SystemName
                        });
                        break;

                    case ErrorState.NoInternet:
                        HandleNoInternetCase();

                        break;
                }
            }
            finally
            {
                // Runs even if the send throws, so a failed attempt does not block later taps.
                IsLoading = false;
            }
        }

        private async void HandleNoInternetCase()
        {
            await _dialogService.ShowAsync(new DialogViewModel(
                StringRes.NoInternetConnection,
                StringRes.NoInternet,
                StringRes.OK,
                "",
                ""));
        }

        private void ResetCurrentReactor()
        {
            AppSettings.Instance.CurrentReactorIMEI = string.Empty;
            AppSettings.Instance.Save();
        }
    }
}
