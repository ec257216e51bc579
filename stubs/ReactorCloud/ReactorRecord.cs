// Stand-in for the Reactor cloud backend (not served here): a reactor and its last reading.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// A reactor: IMEI, device key, company assignment and its MachineData snapshot.
    /// </summary>
    public class ReactorRecord
    {
        /// <summary>When the pump cycles last advanced (or were last seen not pumping).</summary>
        private DateTime _cyclesAdvanced = DateTime.UtcNow;

        public string Id { get; set; }

        public string Imei { get; set; }

        public string Key { get; set; }

        public string CompanyId { get; set; }

        /// <summary>"PENDING_ASSIGNMENT", "ASSIGNED" or null.</summary>
        public string Status { get; set; }

        /// <summary>"NO_ACCESS", "READ_NO_REPORT", "READ_REPORT" or null.</summary>
        public string AccessLevel { get; set; }

        /// <summary>False: the reactor stopped reporting, its timestamp stays old.</summary>
        public bool Online { get; set; } = true;

        public double PowerOnHours { get; set; }

        public double SprayHours { get; set; }

        public JObject Data { get; set; }

        [JsonIgnore]
        public string ReadKey => Key.Length <= 8 ? Key : Key.Substring(0, 8);

        [JsonIgnore]
        public string Name => Text("StringSystemName");

        [JsonIgnore]
        public string Model => Text("SystemType");

        /// <summary>The "value" of a snapshot item as text.</summary>
        public string Text(string item)
        {
            return (string)Data[item]?["value"];
        }

        /// <summary>The "value" of a snapshot item as a number (0 when absent).</summary>
        public double Number(string item)
        {
            var value = Data[item]?["value"];
            return value == null || value.Type == JTokenType.Null ? 0 : (double)value;
        }

        /// <summary>
        /// Advances the pump cycles, one a second since they last advanced, while the unit is
        /// online, in Spray, with the pump on, as the unit's own count does.
        /// </summary>
        public void AdvanceCycles()
        {
            var now = DateTime.UtcNow;
            if (!Online || Text("ControlModePump") != "Spray" || (bool?)Data["StatePump"]?["value"] != true)
            {
                _cyclesAdvanced = now;
                return;
            }

            var cycles = (long)(now - _cyclesAdvanced).TotalSeconds;
            _cyclesAdvanced = _cyclesAdvanced.AddSeconds(cycles);
            foreach (var item in new[] { "CyclesPumpLifetime", "CyclesPumpResettable" })
            {
                Data[item]["value"] = (long)Number(item) + cycles;
            }
        }

        /// <summary>The snapshot as the device reports it now (an online reactor's timestamp is now).</summary>
        public JObject Snapshot()
        {
            AdvanceCycles();
            if (Online)
            {
                Data["PROTECTED_LAST_MESSAGE_RECEIVED_TIMESTAMP"] = new JObject
                {
                    ["value"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    ["value_string"] = null
                };
            }

            return Data;
        }
    }
}
