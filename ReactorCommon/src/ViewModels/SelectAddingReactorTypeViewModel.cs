/*
 * Keeps the unit family picked on the add screen and offers two commands that open the
 * code-scanning screen or the typed-entry authorization screen. Each builds an
 * AuthorizationParameter from the default flow and the family as it stands when the command runs.
 * The family setter also notifies the derived Reactor2 flag, so views bound to either update
 * together.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using Reactor.Common.Enums;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Screen for adding a unit: the user picks its family, then links it by scanning its code or
    /// by typing its device number and key, in the default flow.
    /// </summary>
    public class SelectAddingReactorTypeViewModel : BaseViewModelNew
    {
        private MvxCommand _scanQrCommand;
        private MvxCommand _enterImeiCommand;
        private ReactorSystemFamily _currentReactorType;

        public ICommand ScanQrCommand
        {
            // Built on first read and then reused; CurrentReactorType is read when the command
            // runs, not when it is built, so a later family change still reaches the next screen.
            get => _scanQrCommand ?? (_scanQrCommand = new MvxCommand(async () =>
                   {
                       await NavigationService.Navigate<QRCodeViewModel, AuthorizationParameter>(
                           new AuthorizationParameter(AuthorizationFlow.Default, CurrentReactorType));
                   }));
        }

        public ICommand EnterImeiCommand
        {
            get => _enterImeiCommand ?? (_enterImeiCommand = new MvxCommand(async () =>
                   {
                       await NavigationService.Navigate<AuthorizationViewModel, AuthorizationParameter>(
                           new AuthorizationParameter(AuthorizationFlow.Default, CurrentReactorType));
                   }));
        }

        public ReactorSystemFamily CurrentReactorType
        {
            get => _currentReactorType;
            set
            {
                SetProperty(ref _currentReactorType, value);
                // IsReactorTypeReactor2 has no backing field, so SetProperty alone would not tell
                // bound views that it changed.
                RaisePropertyChanged(nameof(IsReactorTypeReactor2));
            }
        }

        public bool IsReactorTypeReactor2 => CurrentReactorType == ReactorSystemFamily.Reactor2;
    }
}
