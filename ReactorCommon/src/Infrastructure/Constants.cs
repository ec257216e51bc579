/*
 * Shared constant values: request header names and platform strings, length limits, format
 * templates, the countries allowed to use the yield calculator, the upper-case keys naming reactor
 * readings and settings, and the action types treated as supported.
 */
using System.Collections.Generic;
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Infrastructure
{
    public class Constants
    {
        public const string AWS_SIGNER_SERVICE = "execute-api";

        public const string HEADER_TOKEN_KEY = "TOKEN";
        public const string HEADER_CLIENT_ID_KEY = "ClientId";
        public const string HEADER_PLATFORM = "Platform";
        public const string HEADER_VERSION = "Version";

        public const string PLATFORM_IOS = "iOS";
        public const string PLATFORM_ANDROID = "Android";

        /// <summary>
        /// Same shape as AuthorizationHelper.GetDeviceToken, e.g. string.Format with "123" and
        /// "abc" gives "123:abc".
        /// </summary>
        public const string HEADER_TOKEN_VALUE_FORMAT = "{0}:{1}";

        public const double MAX_MATERIAL_USAGE_LITERS = 230000;
        /// <summary>
        /// Takes three placeholders, filled in order by string.Format.
        /// </summary>
        public const string TROUBLESHOOTING_URL = "http://help.vendor.example/{0}/reactor-products/{1}/{2}.html";
        public const string AUTH_URL_DEV = "";

        public const int COUNT_DAY_NOTIFY_ENABLE_NOTIFICATION = 30;

        /// <summary>
        /// readonly fixes only the reference; any caller can still add or remove entries at
        /// runtime.
        /// </summary>
        public static readonly List<string> YieldCalculatorAllowedCountryCodes = new List<string>
        {
            "US",
            "CA"
        };

        public const string Hydraulic = "H";
        public const string Level = "LEVEL";
        public const string Capacity = "CAPACITY";
        public const string Pump = "PUMP";
        public const string MaterialUsage = "MATERIALUSAGE";
        public const string SetpointTemperature = "SETPOINTTEMPERATURE";
        public const string Temperature = "TEMPERATURE";
        public const string Pressure = "PRESSURE";
        public const string MaxSystemPressure = "MAXSYSTEMPRESSURE";
        public const string MaxHoseTemperature = "MAXHOSETEMPERATURE";
        public const string MaxHeaterABTemperature = "MAXHEATERABTEMPERATURE";

        public const string MaterialAmount = "MATERIALAMOUNT";
        public const string TemperaturePumpInletA = "TEMPERATUREPUMPINLETA";
        public const string TemperaturePumpInletB = "TEMPERATUREPUMPINLETB";
        public const string TemperatureAdjustmenLimitAutoPressureBalance = "TEMPERATUREADJUSTMENLIMITAUTOPRESSUREBALANCE";
        public const string PressurePumpInletA = "PRESSUREPUMPINLETA";
        public const string PressurePumpInletB = "PRESSUREPUMPINLETB";
        public const string TemperatureHeaterHoseA = "TEMPERATUREHEATERHOSEA";
        public const string TemperatureHeaterHoseB = "TEMPERATUREHEATERHOSEB";
        public const string CurrentHeaterHose = "CURRENTHEATERHOSE";
        public const string CurrentHoseSetpoint = "CURRENTHOSESETPOINT";
        public const string Heated = "HEATED";
        public const string SystemPowerState = "SYSTEMPOWERSTATE";
        public const string PumpControlState = "PUMPCONTROLSTATE";
        public const string CycleCount = "CYCLECOUNT";
        public const string SystemName = "SYSTEMNAME";
        public const string SetpointChanged = "SETPOINTCHANGED";

        /// <summary>
        /// Filled from ActionType's Set, Clear and Ack values when the class is first used.
        /// </summary>
        public static readonly List<string> SupportedActions = new List<string>
        {
            ActionType.Set,
            ActionType.Clear,
            ActionType.Ack,
        };

        public const int PhoneMaxLength = 40;
        public const int FirstLastNameMaxLength = 100;

        /// <summary>
        /// E.g. country code 1 and number 5551234 give "+1-5551234".
        /// </summary>
        public const string FullFormatPhone = "+{0}-{1}";

        public const string BackButtonVisible = "BackButtonVisible";
        public const string DefaultNoDataText = "---";
    }
}
