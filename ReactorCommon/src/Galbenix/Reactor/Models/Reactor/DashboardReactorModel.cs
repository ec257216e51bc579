/*
 * Builds the dashboard view of one reactor by merging a server response with locally held details.
 * The constructor always copies the identity and descriptive fields. It fills the three usage
 * metrics only when the key is valid and access is allowed; otherwise they keep their zero
 * defaults. Each metric it copies is clamped through CheckMinMaxValue, which also reports
 * out-of-range input to analytics, and is then rounded or snapped to the precision the dashboard
 * shows.
 */
using System;
using Reactor.Common;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Reactor;
using MvvmCross;

namespace Galbenix.Reactor.Models.Reactor
{
    public class DashboardReactorModel
    {
        public DashboardReactorModel(DashboardReactorResponseModel reactorResponseModel, ReactorDetailsModel detailsModel)
        {
            Imei = detailsModel.Imei;
            Key = detailsModel.Key;
            Details = detailsModel;

            IsValidImai = reactorResponseModel.ValidIMEI;
            Name = reactorResponseModel.Name;
            SystemType = reactorResponseModel.SystemType;
            SystemFamily = reactorResponseModel.SystemFamily;
            CurrentStatus = reactorResponseModel.CurrentStatus;
            UnitsVolume = reactorResponseModel.UnitsVolume;

            // This is the same test as IsValidStatus plus the access flag. The property
            // initializers below have already set each metric to zero, so a skipped metric reads
            // as 0.
            if (CurrentStatus != ReactorCurrentStatus.KeyInvalid && !detailsModel.NoAccess)
            {
                var dailyPowerOnTime = reactorResponseModel.DailyPowerOnTime;
                dailyPowerOnTime.Value = CheckMinMaxValue(dailyPowerOnTime.Value, 0, 24, "DailyPowerOnTime");
                // Math.Round with one digit uses banker's rounding, so an exact midpoint such as
                // 2.25 becomes 2.2.
                dailyPowerOnTime.Value = Math.Round(dailyPowerOnTime.Value, 1);
                DailyPowerOnTime = dailyPowerOnTime;

                var actualSprayTime = reactorResponseModel.ActualSprayTime;
                actualSprayTime.Value = CheckMinMaxValue(actualSprayTime.Value, 0, 24, "ActualSprayTime");
                actualSprayTime.Value = Math.Round(actualSprayTime.Value, 1);
                ActualSprayTime = actualSprayTime;

                var dailyMaterialUsage = new VolumeItem(reactorResponseModel.DailyMaterialUsage.GetValue(reactorResponseModel.UnitsVolume.Value.ToVolumeUnit(), true), reactorResponseModel.UnitsVolume.Value.ToVolumeUnit());
                // The Gallon ceiling of 9999.5 keeps a clamped value on the half-unit grid applied
                // below.
                var maxValue = UnitsVolume.Value == Unit.Gallon ? 9999.5 : 9999;
                var value = CheckMinMaxValue(dailyMaterialUsage.Value, 0, maxValue, "DailyMaterialUsage");
                if (UnitsVolume.Value == Unit.Gallon)
                {
                    // Snaps down to the nearest half unit: 12.7 % 0.5 is 0.2, which leaves 12.5.
                    value -= value % 0.5;
                }
                dailyMaterialUsage.Value = value;
                DailyMaterialUsage = dailyMaterialUsage;
            }

            DailyStatus = reactorResponseModel.DailyStatus;
        }

        public ReactorDetailsModel Details { get; }

        public string Imei { get; }

        public string Key { get; }

        public bool IsValidImai { get; }

        public string Name { get; }

        public string SystemType { get; }

        public ReactorSystemFamily SystemFamily { get; }

        public ReactorCurrentStatus CurrentStatus { get; }

        public UnitsItem UnitsVolume { get; }

        public ValueUnitsTimeModel DailyPowerOnTime { get; } = new ValueUnitsTimeModel { Value = 0 };

        public ValueUnitsTimeModel ActualSprayTime { get; } = new ValueUnitsTimeModel { Value = 0 };

        public VolumeItem DailyMaterialUsage { get; } = new VolumeItem { Value = 0 };

        public ReactorDailyStatus DailyStatus { get; }

        public bool IsValidStatus => CurrentStatus != ReactorCurrentStatus.KeyInvalid;
        /// <summary>
        /// Clamps value into [min, max] and logs one analytics event when it falls outside. The
        /// dictionary is filled before clamping, so the event carries the original input: -3 is
        /// reported as -3 and returned as 0. IAnalytics must be registered in the MvvmCross
        /// container, or Resolve fails.
        /// </summary>
        private double CheckMinMaxValue(double value, double min, double max, string analyticsPropertyName)
        {
            var properties = new System.Collections.Generic.Dictionary<object, object>
            {
                { "IMEI", Imei },
                { analyticsPropertyName, value },
            };

            if (value < min)
            {
                value = min;
                Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.BELOW_MIN_VALUE_REACTOR_DATA, properties);
            }
            if (value > max)
            {
                value = max;
                Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.OVER_MAX_VALUE_REACTOR_DATA, properties);
            }
            return value;
        }
    }

}
