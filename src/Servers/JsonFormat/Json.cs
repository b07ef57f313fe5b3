using System.Collections.Generic;

namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// The envelope of every message sent to the platform.
    /// </summary>
    public class Json
    {
        private string a;
        private string b;
        private string c;
        private object d;
        private long e;

        public string mType { get => a; set => a = value; }
        public string devType { get => b; set => b = value; }
        public string devCode { get => c; set => c = value; }
        public object mBody { get => d; set => d = value; }
        public long ts { get => e; set => e = value; }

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
        private string a;
        private List<string> b;
        private string c;

        public string bType { get => a; set => a = value; }
        public List<string> eventType { get => b; set => b = value; }
        public string logTime { get => c; set => c = value; }

        public EventJson(string bType, List<string> eventType, string logTime)
        {
            this.bType = bType;
            this.eventType = eventType;
            this.logTime = logTime;
        }
    }

    public class DataJson
    {
        private string a;
        private int b;
        private List<DatasJson> c;
        private string d;

        public string bType { get => a; set => a = value; }
        public int cell { get => b; set => b = value; }
        public List<DatasJson> datas { get => c; set => c = value; }
        public string logTime { get => d; set => d = value; }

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
        private string a;

        public string uptime { get => a; set => a = value; }
    }

    /// <summary>
    /// The common part of a platform configuration request.
    /// </summary>
    public class ConfigJson
    {
        private string a;
        private string b;
        private string c;

        public string bType { get => a; set => a = value; }
        public string concentratorCode { get => b; set => b = value; }
        public string netType { get => c; set => c = value; }
    }
}
