/*
 * Event and parameter names held as constant strings, so they can also serve in attribute
 * arguments and switch cases. The string value, not the constant's name, is what gets logged, so
 * changing a value starts a new event name in the analytics data, while renaming a constant
 * changes nothing there. Being const, the values are copied into each compiled caller, so a
 * changed value reaches other assemblies only after they are rebuilt.
 */
namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Names of the analytics events and event parameters the app logs through IAnalytics.
    /// </summary>
    public static class AnalyticsEvents
    {
        /// <summary>
        /// Two ways of adding a reactor, manual entry and QR scan, each with an abandon event here
        /// and an add event in the next two lines.
        /// </summary>
        public const string ADD_REACTOR_ABANDON_MANUAL_PROCESS = "add_reactor_abandon_manual_process";
        public const string ADD_REACTOR_ABANDON_QR_PROCESS = "add_reactor_abandon_qr_process";
        public const string ADD_REACTOR_MANUALLY = "add_reactor_manually";
        public const string ADD_REACTOR_QR = "add_reactor_qr";
        /// <summary>
        /// Pairs with OVER_MAX_VALUE_REACTOR_DATA further down: the low and high sides of a reactor
        /// value out of range.
        /// </summary>
        public const string BELOW_MIN_VALUE_REACTOR_DATA = "below_min_value_reactor_data";
        public const string CALCULATE_YIELD = "calculate_yield";
        public const string CELAR_CYCLES = "celar_cycles";
        /// <summary>
        /// BaseDataManager.LogDataInvalidException logs a given event name with one "details" entry
        /// holding what was received; these three names are one per screen kind.
        /// </summary>
        public const string DATA_INVALID_EXCEPTION_LEADER_BOARD = "data_invalid_exception_leader_board";
        public const string DATA_INVALID_EXCEPTION_MULTI_DAHSBOARD = "data_invalid_exception_multi_dahsboard";
        public const string DATA_INVALID_EXCEPTION_SINGLE_DAHSBOARD = "data_invalid_exception_single_dahsboard";
        /// <summary>
        /// On and off events come in pairs, one pair per heater: A, B and hose.
        /// </summary>
        public const string HEATER_A_OFF = "heater_a_off";
        public const string HEATER_A_ON = "heater_a_on";
        public const string HEATER_B_OFF = "heater_b_off";
        public const string HEATER_B_ON = "heater_b_on";
        public const string HEATER_HOSE_OFF = "heater_hose_off";
        public const string HEATER_HOSE_ON = "heater_hose_on";
        public const string LANGUAGE = "language";
        public const string LANGUAGE_CHANGED = "language_changed";
        public const string LOGIN = "login";
        public const string NAVIGATE_COMPANY_LIST = "navigate_company_list";
        public const string NAVIGATE_CREATE_COMPANY = "navigate_create_company";
        public const string NAVIGATE_WEB_COMPANY = "navigate_web_company";
        public const string NAVIGATE_WEB_INVITATIONS = "navigate_web_invitations";
        public const string NAVIGATE_WEB_MAP = "navigate_web_map";
        public const string OPEN_ADD_REACTOR_SCREEN = "open_add_reactor_screen";
        public const string OPEN_DRUM_LEVEL_A_SCREEN = "open_drum_level_a_screen";
        public const string OPEN_DRUM_LEVEL_B_SCREEN = "open_drum_level_b_screen";
        public const string OPEN_EVENTS_HISTORY_SCREEN = "open_events_history_screen";
        public const string OPEN_INFORMATION_SCREEN = "open_information_screen";
        public const string OPEN_REACTORS_SCREEN = "open_reactors_screen";
        public const string OPEN_SCAN_QRCORE_SCREEN = "open_scan_qrcore_screen";
        public const string OPEN_SET_PRESSURE_SCREEN = "open_set_pressure_screen";
        public const string OPEN_SET_TEMP_A_SCREEN = "open_set_temp_a_screen";
        public const string OPEN_SET_TEMP_B_SCREEN = "open_set_temp_b_screen";
        public const string OPEN_SET_TEMP_HOSE_SCREEN = "open_set_temp_hose_screen";
        public const string OPEN_YIELD_CALCULATOR_SCREEN = "open_yield_calculator_screen";
        public const string OPEN_YIELD_HISTORY_SCREEN = "open_yield_history_screen";
        public const string OVER_MAX_VALUE_REACTOR_DATA = "over_max_value_reactor_data";
        public const string REGION = "region";
        /// <summary>
        /// SIGN_UP_PARAM_METHOD and SIGN_UP_EMAIL_METHOD hold "method" and "email", which the class
        /// summary places among event parameters rather than event names.
        /// </summary>
        public const string SIGN_UP = "sign_up";
        public const string SIGN_UP_EMAIL_METHOD = "email";
        public const string SIGN_UP_PARAM_METHOD = "method";
        public const string TROUBLESHOOTING_INFO = "troubleshooting_info";
        public const string TURN_PUMP_OFF = "turn_pump_off";
        public const string TURN_PUMP_ON = "turn_pump_on";
        public const string TURN_REACTOR_OFF = "turn_reactor_off";
        public const string TURN_REACTOR_ON = "turn_reactor_on";
        public const string TUTORIAL_BEGIN = "tutorial_begin";
        public const string TUTORIAL_COMPLETE = "tutorial_complete";
    }
}
