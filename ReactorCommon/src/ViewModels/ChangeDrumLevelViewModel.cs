/*
 * Prepares a drum level picker for material A or material B. Prepare copies the inlet and unit
 * data from the parameter, then InitValues builds the list of selectable levels from a minimum, a
 * maximum and a step, and sets the title by drum type.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Reactor;
using Reactor.Common.ViewModels.Base;
using System;
using System.Collections.Generic;
using ModalViewType = Reactor.Common.ViewModels.Base.ModalViewType;
namespace Reactor.Common.ViewModels
{
    public class ChangeDrumLevelViewModel : BaseSetPointViewModel<ChangeDrumParameterModel>
    {
        /// <summary>
        /// Always empty, so no inlet temperature text is shown here.
        /// </summary>
        public string InletTemperatureString => string.Empty;

        public string InletPressureString => string.Empty;

        public string TemperatureUnits { get; set; }

        public string PressureUnits { get; set; }

        public double InletTemperature { get; set; }

        public double InletPressure { get; set; }

        public PressureUnit PressureUnit { get; set; }

        public TemperatureUnit TemperatureUnit { get; set; }
        public VolumeUnit VolumeUnit { get; set; }

        public override void Prepare(ChangeDrumParameterModel parameter)
        {
            base.Prepare(parameter);
            ModalType = parameter.ModalViewType;
            CurrentValue = parameter.CurrentValue;
            InletTemperature = parameter.InletTemperature;
            InletPressure = parameter.InletPressure;
            TemperatureUnits = parameter.TemperatureUnit.ToLocalizedString();
            PressureUnits = parameter.PressureUnit.ToLocalizedString();
            TemperatureUnit = parameter.TemperatureUnit;
            PressureUnit = parameter.PressureUnit;
            VolumeUnit = parameter.VolumeUnit;
            // Runs last because InitValues reads VolumeUnit to build the detail text.
            InitValues(parameter.ModalViewType, parameter.MinValue, parameter.MaxValue, parameter.Step);
        }

        void InitValues(ModalViewType type, double minValue, double maxValue, double step)
        {
            ListOfValues = new List<double>();

            // Decimal arithmetic stops binary rounding from adding up across steps. For example,
            // min 0, max 1 and step 0.1 give 0, 0.1 … 1.0 with 1.0 included, where repeated double
            // addition could overshoot and drop it. The step must be positive for the loop to end.
            for (decimal i = (decimal)minValue; i <= (decimal)maxValue; i += (decimal)step)
            {
                ListOfValues.Add((double)i);
            }

            // No unit text is set; the volume unit is shown through DetailText instead.
            Units = string.Empty;
            DetailText = VolumeUnit.ToMultiLocalizedString();
            switch (type)
            {
                case ModalViewType.DrumLevelA:
                    Title = Resources.StringRes.MaterialA;
                    WithImage = true;
                    break;
                case ModalViewType.DrumLevelB:
                    Title = Resources.StringRes.MaterialB;
                    WithImage = true;
                    break;
                default:
                    // Only the two drum level types are valid here; any other modal type throws.
                    throw new NotSupportedException();
            }
        }
    }
}
