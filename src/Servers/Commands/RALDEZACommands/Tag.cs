using System.Collections.Generic;

namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// One tag of a device frame: OID, then the value.
    /// </summary>
    public class Tag
    {
        public string Oid { get; set; }
    }

    /// <summary>
    /// OID 600000bb: an upload of business type bb.
    /// </summary>
    public class UploadTag : Tag
    {
        public int BizType { get; set; }

        /// <summary>
        /// "HH:mm:00"
        /// </summary>
        public string CollectTime { get; set; }

        /// <summary>
        /// Minutes
        /// </summary>
        public int CollectInter { get; set; }

        /// <summary>
        /// The uploaded data in hex
        /// </summary>
        public string DataValue { get; set; }

        /// <summary>
        /// Byte count of the uploaded data
        /// </summary>
        public int Len { get; set; }
    }

    /// <summary>
    /// OID 10000101: the collect date.
    /// </summary>
    public class SystemDateTag : Tag
    {
        /// <summary>
        /// "yyyy-MM-dd"
        /// </summary>
        public string CollectDate { get; set; }
    }

    /// <summary>
    /// OID 10000206: channel one state.
    /// </summary>
    public class SensorException0Tag : Tag
    {
        public int state { get; set; }
    }

    /// <summary>
    /// OID 10000207: channel two state.
    /// </summary>
    public class SensorException1Tag : Tag
    {
        public int state { get; set; }
    }

    public class CellTag : Tag
    {
    }

    /// <summary>
    /// Decodes the tags of one business type.
    /// </summary>
    public abstract class TagHandler
    {
        public int Interval { get; set; }

        public string CollecTime { get; set; }

        public List<object> DataList { get; set; }

        public abstract bool isThisTag(Tag tag);

        public abstract void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session);

        public abstract void resolve(Tag tag, RaldezaSession session);
    }
}
