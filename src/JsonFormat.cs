/*
 * Defines the lamp payloads serialized with Json.NET: an event body that carries the event names
 * together with the data records, and a data record holding one reading time plus current and
 * voltage for two channels.
 */
using Newtonsoft.Json;
using SensorHub.Servers.JsonFormat;
using System.Collections.Generic;
using System.ComponentModel;

namespace SensorHub.Lamp
{
    public class LampEventJson : EventJson
    {
        /// <summary>
        /// 数据体
        /// </summary>
        public List<DatasJson> datas { get; set; }
        public LampEventJson(string bType,
         List<string> eventType,
            List<DatasJson> datas,
            string logTime) : base(bType, eventType, logTime)
        {
            this.datas = datas;
        }
    }
    public class LampDatasJson : DatasJson
    {
        public float electricity_1 { get; set; }
        public float voltage_1 { get; set; }
        /// <summary>
        /// Ignore together with the -1 default drops this field from the JSON while it still holds
        /// -1, so a lamp that reported only one channel sends just channel-one values.
        /// electricity_1 and voltage_1 are always written.
        /// </summary>
        [JsonProperty("electricity_2", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(-1.0)]
        public float electricity_2 { get; set; }
        [JsonProperty("voltage_2", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(-1.0)]
        public float voltage_2 { get; set; }

        public LampDatasJson(string uptime, float electricity_1, float voltage_1, float electricity_2, float voltage_2) 
        {
            this.uptime = uptime;
            this.electricity_1 = electricity_1;
            this.voltage_1 = voltage_1;
            this.electricity_2 = electricity_2;
            this.voltage_2 = voltage_2;
        }
    }
}
