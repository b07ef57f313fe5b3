/*
 * Reads upload tags of business type 15 as a voltage value. resolve stores the tag's collect
 * interval and time and puts one entry in DataList: -1 for an empty tag, or else the float from
 * the first four data bytes. execute is empty.
 */
using SensorHub.Servers;
using SensorHub.Servers.Commands.RALDEZACommands;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SensorHub.Lamp
{
    public class VoltageTagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            if (!(tag is UploadTag)) return false;
            UploadTag uploadTag = tag as UploadTag;
            return uploadTag.BizType == 15;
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
            session.Logger.Info("电压数据上传TAG：oid：" + uploadTag.Oid + " 采集间隔: " + this.Interval + "采集时间：" + this.CollecTime + "上传数值：" + value);
            this.DataList = new List<object>();
            if (uploadTag.Len == 0)
            {
                this.DataList.Add(-1f);
                return;
            }
            // DataValue must hold at least eight hex characters or Substring throws, and anything
            // after them is ignored.
            float voltage = strHexToFloat(uploadTag.DataValue.Substring(0, 8));
            this.DataList.Add(voltage);

        }

        private float strHexToFloat(string src)
        {
            if (src.Length != 8) return 0;

            // Each hex pair becomes a byte in string order, and BitConverter.ToSingle reads them
            // in host byte order. On little-endian hardware, "00004842" yields 50.0.
            byte[] b = new byte[4] { byte.Parse(src.Substring(0, 2), NumberStyles.HexNumber), byte.Parse(src.Substring(2, 2), NumberStyles.HexNumber), byte.Parse(src.Substring(4, 2), NumberStyles.HexNumber), byte.Parse(src.Substring(6, 2), NumberStyles.HexNumber) };
            return BitConverter.ToSingle(b, 0);
        }
    }
}
