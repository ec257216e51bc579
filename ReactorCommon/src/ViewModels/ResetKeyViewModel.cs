using System.Windows.Input;
using MvvmCross.Commands;
using Reactor.Common.Enums;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Shown after the unit's access key was reset for assignment: the user reads the new key on
    /// the unit, then continues to link it to the company by code or by device number and key.
    /// </summary>
    public class ResetKeyViewModel : BaseViewModelNew<ResetKeyParameter>
    {
        private MvxCommand _continueCommand;
        private ReactorSystemFamily _currentReactorType;

        public ResetKeyViewModel()
        {
            PageTitle = StringRes.Assign;
        }

        public ICommand ContinueCommand
        {
            get => _continueCommand ?? (_continueCommand = new MvxCommand(async () =>
                   {
                       await NavigationService.Navigate<AssignReactorViewModel, AssignReactorParameter>(
                           new AssignReactorParameter(CurrentReactorType));
                   }));
        }

        public ReactorSystemFamily CurrentReactorType
        {
            get => _currentReactorType;
            set => SetProperty(ref _currentReactorType, value);
        }

        public override void Prepare(ResetKeyParameter parameter)
        {
            CurrentReactorType = parameter.ReactorType;
        }
    }
}
