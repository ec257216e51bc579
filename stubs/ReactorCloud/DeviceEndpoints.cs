// Stand-in for the Reactor device data service (not served here): readings, commands, summaries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// /device: the reading (GET) and a command (POST) with a TOKEN "imei%3Akey" header, and
    /// the multi-dashboard, leader board and yield calls with "imei:key" tokens in the body.
    /// </summary>
    public static class DeviceEndpoints
    {
        public static void Map(CloudServer server)
        {
            var state = server.State;
            server.Route("GET", "/device", (http, body) =>
            {
                var reactor = state.ReactorFromToken(HeaderToken(http), true);
                return reactor == null ? Results.StatusCode(404) : CloudServer.Json(reactor.Snapshot());
            });
            server.Route("POST", "/device", (http, body) =>
            {
                var reactor = state.ReactorFromToken(HeaderToken(http), false);
                return reactor == null ? Results.StatusCode(404) : CloudServer.Json(new { saved = Apply(state, reactor, body), key = reactor.Key });
            });
            server.Route("POST", "/device/multi-dashboard", (http, body) =>
            {
                var imeis = new JObject();
                Tokens(body).ForEach(t => imeis[t.Split(':')[0]] = Summary(state, t));
                return CloudServer.Json(new { imeis });
            });
            server.Route("POST", "/device/leaderboard", (http, body) => CloudServer.Json(LeaderBoard(ValidReactors(state, body))));
            server.Route("POST", "/device/yield-calculator", (http, body) =>
            {
                if (body == null || state.FindReactor(CloudServer.Text(body, "imei")) == null)
                {
                    return Results.StatusCode(404);
                }

                body["receivedAt"] = DateTime.UtcNow.ToString("o");
                state.YieldResults.Add(body);
                return CloudServer.Json(new { saved = true });
            });
        }

        /// <summary>The "imei:key" tokens of a request body (TOKENS or Tokens).</summary>
        internal static List<string> Tokens(JObject body)
        {
            return (CloudServer.Get(body, "TOKENS") as JArray ?? new JArray()).Select(t => (string)t).Where(t => t != null).Distinct().ToList();
        }

        /// <summary>The reactors whose body token is valid (device or read key), with the key the caller used.</summary>
        internal static List<KeyValuePair<ReactorRecord, string>> ValidReactors(CloudState state, JObject body)
        {
            return Tokens(body)
                .Select(t => new KeyValuePair<ReactorRecord, string>(state.ReactorFromToken(t, true), t.Substring(t.IndexOf(':') + 1)))
                .Where(p => p.Key != null)
                .ToList();
        }

        private static string HeaderToken(HttpContext http)
        {
            return Uri.UnescapeDataString(((string)http.Request.Headers["TOKEN"]) ?? string.Empty);
        }

        /// <summary>Applies the body's CurrentCommand (or, for "None", the changed tank levels) to the snapshot, its cycles advanced to now.</summary>
        private static bool Apply(CloudState state, ReactorRecord reactor, JObject body)
        {
            var command = CloudServer.Text(CloudServer.Get(body, "CurrentCommand") as JObject, "JsonKey");
            var data = reactor.Data;
            reactor.AdvanceCycles();
            switch (command)
            {
                case null:
                    return false;
                case "None":
                    var changed = false;
                    foreach (var tank in new[] { "LevelTankA", "LevelTankB" })
                    {
                        var level = CloudServer.Get(body, tank)?["value"];
                        if (level != null && level.Type != JTokenType.Null && (double)level != reactor.Number(tank))
                        {
                            data[tank]["value"] = Math.Max(0, Math.Min(100, (double)level));
                            changed = true;
                        }
                    }

                    return changed;
                case "CommandCyclesPumpResettable":
                    data["CyclesPumpResettable"]["value"] = 0;
                    return true;
                case "CommandKeyInformationAccessReset":
                    reactor.Key = CloudState.NewDeviceKey();
                    state.Send(reactor.Imei, "Device key reset on " + reactor.Name + ", new key", reactor.Key);
                    return true;
                default:
                    var value = CloudServer.Get(body, command)?["value"];
                    if (data[command] == null || value == null || value.Type == JTokenType.Null)
                    {
                        return false;
                    }

                    data[command]["value"] = value.DeepClone();
                    return true;
            }
        }

        /// <summary>A multi-dashboard entry computed from the snapshot; KeyInvalid when the token does not match.</summary>
        private static JObject Summary(CloudState state, string token)
        {
            var reactor = state.ReactorFromToken(token, true);
            if (reactor == null)
            {
                return new JObject
                {
                    ["ValidIMEI"] = state.FindReactor(token.Split(':')[0]) != null,
                    ["Name"] = string.Empty,
                    ["SystemType"] = string.Empty,
                    ["CurrentStatus"] = "KeyInvalid",
                    ["SystemFamily"] = "reactor2",
                    ["DailyStatus"] = "Off"
                };
            }

            var spraying = reactor.Text("ControlModePump") == "Spray" && reactor.Data["StatePump"]?["value"]?.Value<bool>() == true;
            var units = reactor.Text("UnitsVolume");
            return new JObject
            {
                ["ValidIMEI"] = true,
                ["Name"] = reactor.Name,
                ["SystemType"] = reactor.Model,
                ["CurrentStatus"] = !reactor.Online ? "ConnectionLost" : spraying ? "Spray" : "On",
                ["DailyPowerOnTime"] = new JObject { ["units"] = "hour", ["value"] = reactor.PowerOnHours },
                ["ActualSprayTime"] = new JObject { ["units"] = "hour", ["value"] = reactor.SprayHours },
                ["DailyMaterialUsage"] = new JObject { ["value"] = reactor.Number("MaterialAmountA") + reactor.Number("MaterialAmountB"), ["units"] = units },
                ["UnitsVolume"] = new JObject { ["value"] = units },
                ["SystemFamily"] = reactor.Text("SystemFamily"),
                ["DailyStatus"] = reactor.PowerOnHours > 0 || reactor.Data["StateSystemPower"]?["value"]?.Value<bool>() == true ? "On" : "Off"
            };
        }

        /// <summary>Three boards ranked from the snapshots: lifetime cycles, material used, spray time.</summary>
        private static List<object> LeaderBoard(List<KeyValuePair<ReactorRecord, string>> reactors)
        {
            var list = reactors.Select(p => p.Key).ToList();
            return new List<object>
            {
                Board("Lifetime cycles", list, r => r.Number("CyclesPumpLifetime"), (r, v) => v.ToString("0", CultureInfo.InvariantCulture) + " cycles"),
                Board("Material used today", list, Liters, (r, v) => (r.Number("MaterialAmountA") + r.Number("MaterialAmountB")).ToString("0.#", CultureInfo.InvariantCulture) + " " + r.Text("UnitsVolume")),
                Board("Spray time today", list, r => r.SprayHours, (r, v) => v.ToString("0.#", CultureInfo.InvariantCulture) + " h")
            };
        }

        /// <summary>Today's material in liters, so reactors with other units rank fairly.</summary>
        private static double Liters(ReactorRecord reactor)
        {
            var amount = reactor.Number("MaterialAmountA") + reactor.Number("MaterialAmountB");
            var units = reactor.Text("UnitsVolume");
            return units == "gallon" ? amount * 3.785 : units == "cc" ? amount / 1000 : amount;
        }

        private static object Board(string name, List<ReactorRecord> reactors, Func<ReactorRecord, double> score, Func<ReactorRecord, double, string> info)
        {
            var entries = reactors.OrderByDescending(score)
                .Select((r, i) => new List<string> { (i + 1).ToString(CultureInfo.InvariantCulture), r.Name, info(r, score(r)) })
                .ToList();
            return new { name, entries };
        }
    }
}
