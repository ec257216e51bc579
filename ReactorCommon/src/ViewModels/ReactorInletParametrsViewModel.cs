/*
 * Builds the read-only inlet display for a reactor. Prepare takes the reactor's device data and
 * turns the pump inlet temperature and pressure for material A and material B into two row view
 * models. Each row converts its values into the reactor's selected units and formats them once, at
 * construction, so later unit changes are not reflected.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class ReactorInletParametrsItemViewModel : MvxNotifyPropertyChanged
    {
        public ReactorInletParametrsItemViewModel(string title, TemperatureItem inletTemperature, Enums.TemperatureUnit unitsTemperature, PressureItem inletPressure, Enums.PressureUnit unitsPressure)
        {
            Title = title;
            // When a reading exists, it is converted to the chosen unit and printed with invariant
            // culture, so any decimal separator is a dot. When it does not exist, the item's
            // StringValue is shown and the unit label is left empty.
            InletTemperatureValue = inletTemperature.ValueExists ? inletTemperature.GetWithConvertedUnits(unitsTemperature).Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : inletTemperature.StringValue;
            InletTemperatureUnit = inletTemperature.ValueExists ? unitsTemperature.ToLocalizedString() : "";
            InletPressureValue = inletPressure.ValueExists ? inletPressure.GetWithConvertedUnits(unitsPressure).Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : inletPressure.StringValue;
            InletPressureUnit = inletPressure.ValueExists ? unitsPressure.ToLocalizedString() : "";
        }

        public string Title { get; }

        /// <summary>
        /// The resource string receives a line break as its format argument.
        /// </summary>
        public string InletTemperatureText => string.Format(StringRes.InletTemperature, "\n");

        public string InletTemperatureValue { get; }

        public string InletTemperatureUnit { get; }

        public string InletPressureText => string.Format(StringRes.InletPressure, "\n");

        public string InletPressureValue { get; }

        public string InletPressureUnit { get; }
    }

    public class ReactorInletParametrsViewModel : BaseViewModel
    {
        public class Parameter
        {
            public ReactorModel Reactor { get; }

            public Parameter(ReactorModel reactor)
            {
                Reactor = reactor;
            }
        }

        public override void Prepare(object parameter)
        {
            // Parameters of any other type leave the list unchanged; each matching call appends
            // two more rows.
            if (parameter is Parameter parametrs)
            {
                ReactorInletParametrsSource.Add(new ReactorInletParametrsItemViewModel(StringRes.MaterialA.ToUpper(), parametrs.Reactor.DeviceDataModel.TemperaturePumpInletA, parametrs.Reactor.DeviceDataModel.UnitsTemperature, parametrs.Reactor.DeviceDataModel.PressurePumpInletA, parametrs.Reactor.DeviceDataModel.UnitsPressure));
                ReactorInletParametrsSource.Add(new ReactorInletParametrsItemViewModel(StringRes.MaterialB.ToUpper(), parametrs.Reactor.DeviceDataModel.TemperaturePumpInletB, parametrs.Reactor.DeviceDataModel.UnitsTemperature, parametrs.Reactor.DeviceDataModel.PressurePumpInletB, parametrs.Reactor.DeviceDataModel.UnitsPressure));
                // The list is a plain List, so the binding is told explicitly that its contents
                // changed.
                RaisePropertyChanged(() => ReactorInletParametrsSource);
            }
        }

        public List<ReactorInletParametrsItemViewModel> ReactorInletParametrsSource { get; } = new List<ReactorInletParametrsItemViewModel>();
    }
}
