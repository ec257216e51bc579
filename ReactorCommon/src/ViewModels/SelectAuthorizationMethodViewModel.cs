using System.Windows.Input;
using MvvmCross.Commands;
using Reactor.Common.Enums;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Lets the user authorize a known unit by scanning its code or by typing its key; the flow,
    /// family and IMEI it was opened with go on unchanged to the chosen screen.
    /// </summary>
    public class SelectAuthorizationMethodViewModel : BaseViewModelNew<AuthorizationParameter>
    {
        private MvxCommand _scanQrCommand;
        private MvxCommand _enterImeiCommand;
        private AuthorizationParameter _parameter;

        public ICommand ScanQrCommand
        {
            get => _scanQrCommand ?? (_scanQrCommand = new MvxCommand(async () =>
                   {
                       await NavigationService.Navigate<QRCodeViewModel, AuthorizationParameter>(_parameter);
                   }));
        }

        public ICommand EnterImeiCommand
        {
            get => _enterImeiCommand ?? (_enterImeiCommand = new MvxCommand(async () =>
                   {
                       await NavigationService.Navigate<AuthorizationViewModel, AuthorizationParameter>(_parameter);
                   }));
        }

        public ReactorSystemFamily CurrentReactorType => _parameter.ReactorType;

        public bool IsReactorTypeReactor2 => CurrentReactorType == ReactorSystemFamily.Reactor2;

        public override void Prepare(AuthorizationParameter parameter)
        {
            _parameter = parameter;
        }
    }
}
