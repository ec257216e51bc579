/*
 * Base for modal screens that edit one set-point value and return it to the screen that opened
 * them. Prepare copies the modal type and starting value from the parameter. Setting the modal
 * type logs an analytics screen event. Done closes with the current value and ValueChanged true;
 * Cancel closes with ValueChanged false.
 */
using System.Collections.Generic;
using System.Threading;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Commands;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.ViewModels.Base
{
    public abstract class BaseSetPointViewModel<T> : MvxViewModel<T, SetPointResultModel>
        where T : SetPointParameterModel
    {
        private IMvxCommand _doneCommand;
        private IMvxCommand _cancelCommand;

        public string Title { get; set; }
        public string DetailText { get; set; }
        public bool WithImage { get; set; }
        public string Units { get; set; }
        public List<double> ListOfValues { get; set; }

        /// <summary>
        /// Each command is built lazily once and then cached. The navigation service is resolved
        /// only when the command runs.
        /// </summary>
        public IMvxCommand DoneCommand => _doneCommand ??= new ReactorCommand(
            () => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(
                this,
                new SetPointResultModel() {CurrentValue = CurrentValue, ValueChanged = true},
                default(CancellationToken)));

        /// <summary>
        /// The cancel result leaves CurrentValue at its default of 0, so callers must check
        /// ValueChanged before reading it.
        /// </summary>
        public IMvxCommand CancelCommand => _cancelCommand ??= new ReactorCommand(
            () => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(
                this,
                new SetPointResultModel() {ValueChanged = false},
                default(CancellationToken)));

        private double _currentValue;

        public double CurrentValue
        {
            get => _currentValue;
            set => SetProperty(ref _currentValue, value);
        }

        private ModalViewType _modalType;

        public ModalViewType ModalType
        {
            get => _modalType;
            set
            {
                // Every assignment logs an event, even when the value does not change, and no
                // property-change notification is raised.
                _modalType = value;
                LogScreen();
            }
        }

        public override void Prepare(T parameter)
        {
            // ModalType is set before CurrentValue, so the screen event is logged as soon as the
            // modal is prepared.
            ModalType = parameter.ModalViewType;
            CurrentValue = parameter.CurrentValue;
        }

        /// <summary>
        /// Six modal types map to screen events. Any other type logs nothing, because the empty
        /// name is skipped.
        /// </summary>
        private void LogScreen()
        {
            string eventName;
            switch (_modalType)
            {
                case ModalViewType.TemperatureA:
                    eventName = AnalyticsEvents.OPEN_SET_TEMP_A_SCREEN;
                    break;
                case ModalViewType.TemperatureB:
                    eventName = AnalyticsEvents.OPEN_SET_TEMP_B_SCREEN;
                    break;
                case ModalViewType.TemperatureHose:
                    eventName = AnalyticsEvents.OPEN_SET_TEMP_HOSE_SCREEN;
                    break;
                case ModalViewType.Pressure:
                    eventName = AnalyticsEvents.OPEN_SET_PRESSURE_SCREEN;
                    break;
                case ModalViewType.DrumLevelA:
                    eventName = AnalyticsEvents.OPEN_DRUM_LEVEL_A_SCREEN;
                    break;
                case ModalViewType.DrumLevelB:
                    eventName = AnalyticsEvents.OPEN_DRUM_LEVEL_B_SCREEN;
                    break;
                default:
                    eventName = string.Empty;
                    break;
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(eventName);
            }
        }
    }
}
