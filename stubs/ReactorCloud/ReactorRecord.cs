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

        /// <summary>The snapshot as the device reports it now (an online reactor's timestamp is now).</summary>
        public JObject Snapshot()
        {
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
