/*
 * Lets the user choose how to assign a reactor of a given system family: scan a QR code, type an
 * IMEI, or skip. Prepare receives the reactor family, and both navigation commands pass that
 * family on with the Assignment flow, so the authorization screens know the context. Skipping
 * shows an alert naming the active company and then returns to the dashboard.
 */
using Galbenix.Reactor.ViewModels;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Commands;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using System.Windows.Input;

namespace Reactor.Common.ViewModels
{
    public class AssignReactorViewModel : BaseViewModelNew<AssignReactorParameter>
    {
        #region Fields
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Each command field is created on first access by its property getter and reused after
        /// that.
        /// </summary>
        private MvxCommand _skipCommand;
        private MvxCommand _enterImeiCommand;
        private MvxCommand _scanQrCommand;
        #endregion

        #region Property
        public ICommand ScanQrCommand
        {
            get => _scanQrCommand ?? (_scanQrCommand = new MvxCommand(async () =>
                   {
                       // QR scanning and manual entry build the same parameter and differ only in
                       // the target view model.
                       await NavigationService.Navigate<QRCodeViewModel, AuthorizationParameter>(
                           new AuthorizationParameter(AuthorizationFlow.Assignment, CurrentReactorType));
                   }));
        }

        public ICommand EnterImeiCommand
        {
            get => _enterImeiCommand ?? (_enterImeiCommand = new MvxCommand(async () =>
                    {
                        await NavigationService.Navigate<AuthorizationViewModel, AuthorizationParameter>(
                            new AuthorizationParameter(AuthorizationFlow.Assignment, CurrentReactorType));
                    }));
        }

        public ICommand SkipCommand
        {
            get => _skipCommand ?? (_skipCommand = new MvxCommand(Skip));
        }

        /// <summary>
        /// Backing field for the family received in Prepare; both navigation commands read it.
        /// </summary>
        private ReactorSystemFamily _currentReactorType;
        public ReactorSystemFamily CurrentReactorType
        {
            get => _currentReactorType;
            set
            {
                SetProperty(ref _currentReactorType, value);
                // IsReactorTypeReactor2 is derived from this property, so the view is notified of
                // its change here as well.
                RaisePropertyChanged(nameof(IsReactorTypeReactor2));
            }
        }

        public bool IsReactorTypeReactor2 => CurrentReactorType == ReactorSystemFamily.Reactor2;
        #endregion

        public AssignReactorViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
            PageTitle = StringRes.Assign;
        }

        private async void Skip()
        {
            // The alert is awaited first, so the pop to the dashboard happens only after the
            // dialog completes.
            await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                                                         string.Format(StringRes.ReactorWasNotAssigned, UserSettingsService.Instance?.ActiveCompanyProfile.CompanyName),
                                                         StringRes.OK, string.Empty, string.Empty, false));

            // Pops the navigation stack back to the existing dashboard rather than pushing a new
            // one.
            await NavigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());
        }

        public override void Prepare(AssignReactorParameter parameter)
        {
            CurrentReactorType = parameter.ReactorType;
        }
    }
}
