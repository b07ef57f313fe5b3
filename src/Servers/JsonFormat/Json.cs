/*
 * Declares the JSON shapes the hub sends to and reads from the platform. Json is the envelope
 * whose mBody holds a body object, EventJson and DataJson are body shapes, and ConfigJson carries
 * the common fields of a configuration request. Newtonsoft writes the properties under their exact
 * names, so renaming one changes the wire format the platform and the tests read.
 */
using System.Collections.Generic;

namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// The envelope of every message sent to the platform.
    /// </summary>
    public class Json
    {
        public string mType { get; set; }
        public string devType { get; set; }
        public string devCode { get; set; }
        /// <summary>
        /// Null in a SetResponse, as sendSetResponse passes it, which the serializer writes as
        /// "mBody":null.
        /// </summary>
        public object mBody { get; set; }
        /// <summary>
        /// Unix time in milliseconds, as sendSetResponse fills it from DateTimeOffset.Now.
        /// </summary>
        public long ts { get; set; }

        public Json(string mType, string devType, string devCode, object mBody, long ts)
        {
            this.mType = mType;
            this.devType = devType;
            this.devCode = devCode;
            this.mBody = mBody;
            this.ts = ts;
        }
    }

    public class EventJson
    {
        public string bType { get; set; }
        public List<string> eventType { get; set; }
        public string logTime { get; set; }

        public EventJson(string bType, List<string> eventType, string logTime)
        {
            this.bType = bType;
            this.eventType = eventType;
            this.logTime = logTime;
        }
    }

    public class DataJson
    {
        public string bType { get; set; }
        public int cell { get; set; }
        public List<DatasJson> datas { get; set; }
        public string logTime { get; set; }

        public DataJson(string bType, int cell, List<DatasJson> datas, string logTime)
        {
            this.bType = bType;
            this.cell = cell;
            this.datas = datas;
            this.logTime = logTime;
        }
    }

    /// <summary>
    /// One set of readings; device modules add their own values.
    /// </summary>
    public class DatasJson
    {
        /// <summary>
        /// Set by device modules; the tests expect date and time run together, for example
        /// 20261213140600.
        /// </summary>
        public string uptime { get; set; }
    }

    /// <summary>
    /// The common part of a platform configuration request.
    /// </summary>
    public class ConfigJson
    {
        public string bType { get; set; }
        public string concentratorCode { get; set; }
        public string netType { get; set; }
    }
}
