/*
 * Lets the user pick one of three pump modes and returns the choice to the caller. Prepare copies
 * the incoming mode and the hydraulic flag, and the three switch commands only change
 * CurrentPumpMode. Done closes with the chosen mode and ValueChanged set to true; Cancel closes
 * with ValueChanged false.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Windows.Input;
using Reactor.Common.Commands;
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.ViewModels
{
    public class ChangePumpModeViewModel : MvxViewModel<ChangePumpModeParameterModel, ChangePumpModeResultModel>
    {
        #region Private

        #region Properties

        /// <summary>
        /// Backing field so that changes to the mode go through SetProperty and raise change
        /// notifications for the bound mode buttons.
        /// </summary>
        private PumpMode _currentPumpMode;

        #endregion Properties

        #endregion Private

        #region Init

        public ICommand SwitchPumpModeToSprayCommand { get; set; }

        public ICommand SwitchPumpModeToParkCommand { get; set; }

        public ICommand SwitchPumpModeToJogCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand DoneCommand { get; set; }

        /// <summary>
        /// The commands are created in the constructor so they already exist before Prepare runs
        /// and before the view binds to them.
        /// </summary>
        public ChangePumpModeViewModel()
        {
            InitCommands();
        }

        #endregion Init

        #region Properties

        public PumpMode CurrentPumpMode
        {
            get
            {
                return _currentPumpMode;
            }
            set
            {
                SetProperty(ref _currentPumpMode, value);
            }
        }

        public bool IsHydraulic { get; set; }
        #endregion

        #region Methods

        private void InitCommands()
        {
            SwitchPumpModeToSprayCommand = new ReactorCommand(() =>
            {
                CurrentPumpMode = PumpMode.Spray;
            });
            SwitchPumpModeToParkCommand = new ReactorCommand(() =>
            {
                CurrentPumpMode = PumpMode.Park;
            });
            SwitchPumpModeToJogCommand = new ReactorCommand(() =>
            {
                CurrentPumpMode = PumpMode.Jog;
            });
            // ValueChanged is true even if the user picked the mode that was passed in, so callers
            // that care must compare CurrentValue with the original themselves.
            DoneCommand = new ReactorCommand(() =>
            {
                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                navigationService.Close(this, new ChangePumpModeResultModel() { CurrentValue = CurrentPumpMode, ValueChanged = true });
            });
            // CurrentValue is left at its default here, so callers should read it only when
            // ValueChanged is true.
            CancelCommand = new ReactorCommand(() =>
            {
                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                navigationService.Close(this, new ChangePumpModeResultModel() { ValueChanged = false });
            });
        }

        /// <summary>
        /// MvvmCross calls Prepare with the navigation parameter before the view appears, so the
        /// screen opens showing the caller's current mode.
        /// </summary>
        public override void Prepare(ChangePumpModeParameterModel parameter)
        {
            CurrentPumpMode = parameter.CurrentMode;
            IsHydraulic = parameter.IsHydraulic;
        }

        #endregion Methods
    }
}
