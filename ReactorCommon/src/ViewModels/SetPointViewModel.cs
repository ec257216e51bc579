/*
 * Configures a set-point picker from a SetPointParameterModel. Prepare hands the parameter to the
 * base class, and then InitValues builds the selectable values and the texts for the chosen
 * ModalViewType. InfoVisible follows InfoText, which only the two material temperature types fill.
 */
using Galbenix.Reactor.ViewModels;
using MvvmCross.Commands;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;
using System;
using System.Collections.Generic;

namespace Reactor.Common.ViewModels
{
    public class SetPointViewModel : BaseSetPointViewModel<SetPointParameterModel>
    {
        public string InfoText { get; set; }

        public bool InfoVisible => !string.IsNullOrEmpty(InfoText);

        public override void Prepare(SetPointParameterModel parameter)
        {
            base.Prepare(parameter);
            InitValues(parameter.ModalViewType, parameter.MinValue, parameter.MaxValue, parameter.Step, parameter.Unit, parameter.EnableInfoText);
        }

        private void InitValues(ModalViewType type, double minValue, double maxValue, double step, string unit, bool enableInfoText)
        {
            ListOfValues = new List<double>();
            // Counting in decimal keeps each step exact: with min 0, max 1 and step 0.1 the list
            // holds 11 values, 0 through exactly 1. Double addition would give values such as
            // 0.30000000000000004. Step must be positive for the loop to end.
            for (decimal i = (decimal)minValue; i <= (decimal)maxValue; i += (decimal)step)
            {
                ListOfValues.Add((double)i);
            }

            Units = unit;
            switch (type)
            {
                case ModalViewType.TemperatureA:
                    Title = StringRes.MaterialA;
                    DetailText = StringRes.Temperature;
                    WithImage = true;
                    // With enableInfoText false the text is empty, so InfoVisible is false.
                    InfoText = enableInfoText ? StringRes.AutoPressureBalanceEnabled : string.Empty;
                    break;
                case ModalViewType.TemperatureB:
                    Title = StringRes.MaterialB;
                    DetailText = StringRes.Temperature;
                    WithImage = true;
                    InfoText = enableInfoText ? StringRes.AutoPressureBalanceEnabled : string.Empty;
                    break;
                case ModalViewType.TemperatureHose:
                    // Hose and pressure leave InfoText untouched, and pressure also leaves
                    // WithImage unset.
                    Title = StringRes.Hose;
                    DetailText = StringRes.Temperature;
                    WithImage = true;
                    break;
                case ModalViewType.Pressure:
                    Title = StringRes.Pump;
                    DetailText = StringRes.Pressure;
                    break;
                default:
                    // Any other ModalViewType throws here, after ListOfValues and Units have
                    // already been set.
                    throw new NotSupportedException();
            }
        }
    }
}
