// Stand-in for the Reactor report service (not served here): definitions, validation, files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// /device/report: the report definitions for the caller's reactors, the check of the chosen
    /// values (giving a file name) and the file itself (CSV computed from the snapshots).
    /// </summary>
    public static class ReportEndpoints
    {
        public static void Map(CloudServer server)
        {
            var state = server.State;
            server.Route("POST", "/device/report", (http, body) => CloudServer.Json(new
            {
                Version = (string)state.Reports["Version"],
                PossibleReactors = DeviceEndpoints.ValidReactors(state, body).Select(p => new { Imei = p.Key.Imei, DisplayName = p.Key.Name, DeviceKey = p.Value }),
                Reports = state.Reports["Reports"]
            }));
            server.Route("POST", "/device/report/{reportId}", (http, body) =>
            {
                var report = FindReport(state, http);
                if (report == null)
                {
                    return Results.StatusCode(404);
                }

                if (!IsValid(state, report, body, out var invalidItem))
                {
                    return invalidItem != null ? FieldError(invalidItem) : CloudServer.Json(new { Valid = false, FileName = (string)null });
                }

                var fileName = ((string)report["ReportID"]) + "_" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + "_" + (state.ReportFiles.Count + 1) + ".csv";
                state.ReportFiles[fileName] = body;
                return CloudServer.Json(new { Valid = true, FileName = fileName });
            });
            server.Route("POST", "/device/report/{reportId}/{fileName}", (http, body) =>
            {
                var report = FindReport(state, http);
                return report == null ? Results.StatusCode(404) : Results.Bytes(Encoding.UTF8.GetBytes(Csv(state, report, body)), "text/csv");
            });
        }

        private static JObject FindReport(CloudState state, HttpContext http)
        {
            var id = (string)http.Request.RouteValues["reportId"];
            return (state.Reports["Reports"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(r => (string)r["ReportID"] == id);
        }

        private static JToken Parameter(JObject body, string itemId)
        {
            var value = CloudServer.Get(CloudServer.Get(body, "Parameters") as JObject, itemId);
            return value == null || value.Type == JTokenType.Null || (value.Type == JTokenType.String && (string)value == string.Empty) ? null : value;
        }

        /// <summary>Checks the version and every item's value against its type, limits and choices; <paramref name="invalidItem"/> is the item whose value failed.</summary>
        private static bool IsValid(CloudState state, JObject report, JObject body, out JObject invalidItem)
        {
            invalidItem = null;
            if (CloudServer.Text(body, "Version") != (string)state.Reports["Version"])
            {
                return false;
            }

            foreach (var item in report["Items"].OfType<JObject>())
            {
                var value = Parameter(body, (string)item["ItemID"]);
                if (value == null)
                {
                    if ((bool?)item["Required"] == true && (string)item["ItemType"] != "Switch")
                    {
                        return false;
                    }

                    continue;
                }

                if (!IsItemValid(state, item, value))
                {
                    invalidItem = item;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A field error, as the app reads it: a body marked "ExpiredSSOSessionException" (the only
        /// body it takes as an error) with the error type, the item's id and its message.
        /// </summary>
        private static IResult FieldError(JObject item)
        {
            var range = string.IsNullOrEmpty((string)item["Min"]) ? null : "From " + item["Min"] + " to " + item["Max"];
            return CloudServer.Json(new JObject
            {
                ["__type"] = "ExpiredSSOSessionException",
                ["errorType"] = "REPORT_ERROR_FIELD_IS_INVALID",
                ["message"] = (string)item["ValidationMessage"] ?? range ?? "Not a valid value",
                ["itemID"] = item["ItemID"]
            });
        }

        private static bool IsItemValid(CloudState state, JObject item, JToken value)
        {
            var min = (string)item["Min"];
            var max = (string)item["Max"];
            var choices = (item["PossibleValues"] as JArray ?? new JArray()).Select(v => (string)v).ToList();
            var list = value as JArray ?? new JArray();
            switch ((string)item["ItemType"])
            {
                case "Switch":
                    return value.Type == JTokenType.Boolean || bool.TryParse((string)value, out _);
                case "SingleReactor":
                    return state.ReactorFromToken((string)value, true) != null;
                case "MultiReactor":
                    return InCount(list.Count, min, max) && list.All(t => state.ReactorFromToken((string)t, true) != null);
                case "MultiSelect":
                    return InCount(list.Count, min, max) && list.All(v => choices.Contains((string)v));
                case "SingleSelect":
                    return choices.Contains((string)value);
                case "Date":
                    return DateTime.TryParseExact((string)value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
                case "Datetime":
                    return DateTime.TryParseExact((string)value, "yyyy-MM-dd H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
                case "Number":
                    return int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) && InCount(number, min, max);
                case "Email":
                    return Regex.IsMatch((string)value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
                default:
                    var pattern = (string)item["RegularExpression"];
                    return string.IsNullOrEmpty(pattern) || Regex.IsMatch((string)value, pattern);
            }
        }

        private static bool InCount(int count, string min, string max)
        {
            return (string.IsNullOrEmpty(min) || count >= int.Parse(min, CultureInfo.InvariantCulture))
                && (string.IsNullOrEmpty(max) || count <= int.Parse(max, CultureInfo.InvariantCulture));
        }

        /// <summary>The report file: its parameters, then one row per chosen reactor from its snapshot.</summary>
        private static string Csv(CloudState state, JObject report, JObject body)
        {
            var csv = new StringBuilder();
            csv.AppendLine("Report," + report["DisplayName"]);
            csv.AppendLine("Created (UTC)," + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            var tokens = new List<string>();
            foreach (var item in report["Items"].OfType<JObject>())
            {
                var value = Parameter(body, (string)item["ItemID"]);
                var type = (string)item["ItemType"];
                if (value != null && (type == "SingleReactor" || type == "MultiReactor"))
                {
                    tokens.AddRange(value is JArray array ? array.Select(t => (string)t) : new[] { (string)value });
                    continue;
                }

                csv.AppendLine(item["DisplayName"] + "," + (value is JArray values ? string.Join(" ", values.Select(v => (string)v)) : (string)value));
            }

            csv.AppendLine("IMEI,Name,Model,Family,Cycles (lifetime),Cycles (resettable),Material A,Material B,Volume units,Heater A,Heater B,Temperature units,Pressure setpoint,Pressure units");
            foreach (var reactor in tokens.Select(t => state.ReactorFromToken(t, true)).Where(r => r != null).Distinct())
            {
                var cells = new object[]
                {
                    reactor.Imei, reactor.Name, reactor.Model, reactor.Text("SystemFamily"),
                    reactor.Number("CyclesPumpLifetime"), reactor.Number("CyclesPumpResettable"),
                    reactor.Number("MaterialAmountA"), reactor.Number("MaterialAmountB"), reactor.Text("UnitsVolume"),
                    reactor.Number("TemperatureHeaterA"), reactor.Number("TemperatureHeaterB"), reactor.Text("UnitsTemperature"),
                    reactor.Number("PressurePumpSetpoint"), reactor.Text("UnitsPressure")
                };
                csv.AppendLine(string.Join(",", cells.Select(c => Convert.ToString(c, CultureInfo.InvariantCulture))));
            }

            return csv.ToString();
        }
    }
}
