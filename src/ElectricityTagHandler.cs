/*
 * Decodes upload tags of business type 14 into one current reading. resolve records the tag's
 * collect interval and time, then leaves exactly one entry in DataList: -1 for a tag with no data,
 * or else the decoded float. execute does nothing, so callers run resolve and then read DataList
 * and CollecTime.
 */
using SensorHub.Servers;
using SensorHub.Servers.Commands.RALDEZACommands;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SensorHub.Lamp
{
    public class ElectricityTagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            if (!(tag is UploadTag)) return false;
            UploadTag uploadTag = tag as UploadTag;
            return uploadTag.BizType == 14;
        }

        public override void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session)
        {

        }

        public override void resolve(Tag tag, RaldezaSession session)
        {
            UploadTag uploadTag = tag as UploadTag;
            this.Interval = uploadTag.CollectInter;
            this.CollecTime = uploadTag.CollectTime;
            string value = uploadTag.DataValue; //值
            session.Logger.Info("电流数据上传TAG：oid：" + uploadTag.Oid + " 采集间隔: " + this.Interval + "采集时间：" + this.CollecTime +"上传数值：" + value);
            this.DataList = new List<object>();
            if (uploadTag.Len == 0)
            {
                this.DataList.Add(-1f);
                return;
            }
            // Only the first eight hex characters (four bytes) are read, and a shorter DataValue
            // makes Substring throw.
            float electricity = strHexToFloat(uploadTag.DataValue.Substring(0, 8));
            this.DataList.Add(electricity);

        }

        private float strHexToFloat(string src)
        {
            if (src.Length != 8) return 0;

            // Bytes keep string order and BitConverter reads them in machine order. On a
            // little-endian host, "0000803F" gives bytes 00 00 80 3F and the value 1.0.
            byte[] b = new byte[4] { byte.Parse(src.Substring(0, 2), NumberStyles.HexNumber), byte.Parse(src.Substring(2, 2), NumberStyles.HexNumber), byte.Parse(src.Substring(4, 2), NumberStyles.HexNumber), byte.Parse(src.Substring(6, 2), NumberStyles.HexNumber) };
            return BitConverter.ToSingle(b, 0);
        }
    }
}
