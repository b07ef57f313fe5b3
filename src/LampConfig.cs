/*
 * Turns a configuration command received from the third-party side into a device message. The JSON
 * configuration is deserialized and its bType picks a query or a config dispatch. For a config,
 * getConfigTag packs the items into a byte sequence of fixed-layout tags. Each tag is built from a
 * template, with its value written at offset six either there or by getTimeTag.
 */
using Newtonsoft.Json;
using SensorHub.Servers;
using SensorHub.Servers.JsonFormat;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using System.Collections.Generic;
using System.Linq;

namespace SensorHub.Lamp
{

    public class LampConfig : CommandBase<ThirdpartySession, StringRequestInfo>
    {
        public override void ExecuteCommand(ThirdpartySession session, StringRequestInfo requestInfo)
        {
            string msgID = requestInfo.Parameters[0];
            string oid = requestInfo.Parameters[1];
            string configInfo = requestInfo.Parameters[2];
            string ts = requestInfo.Parameters[3];
            session.Logger.Info("接收下发配置数据如下：");
            session.Logger.Info("消息类型：" + msgID);
            session.Logger.Info("设备编号：" + oid);
            session.Logger.Info("配置参数：" + configInfo);
            session.Logger.Info("时间戳：" + ts);
            LampConfigJson config = JsonConvert.DeserializeObject<LampConfigJson>(configInfo);
            
            // Two-byte header: the first byte is set per branch, 0x01 for a query and 0x03 for a
            // config, and the second is always 0x90.
            byte[] czAndDx = new byte[2];
            czAndDx[1] = 0x90;
            // Query is tested first, so a bType containing both words is treated as a query.
            if (config.bType.Contains("Query"))
            {
                czAndDx[0] = 0x01;
                Common.dispatchQueryMessage(session, "Lamp", oid, config.concentratorCode, czAndDx);
            }
            else if (config.bType.Contains("Config"))
            {
                LampConfigItemsJson items = config.configItems;
                byte[] configTags = getConfigTag(items);
                czAndDx[0] = 0x03;
                Common.dispatchConfigMessage(session, "Lamp", oid, config.netType, config.concentratorCode, czAndDx, configTags);
            }
            else
            {
                session.Logger.Info("业务类型bType无法识别：" + config.bType);
            }



        }

        private byte[] getConfigTag(LampConfigItemsJson configItems)
        {
            // Each present item appends its tag at position. Absent items are null strings or zero
            // numbers, so a value of zero cannot be configured. All items together take 87 bytes,
            // well inside the 128-byte buffer, and only the written prefix is returned.
            byte[] boardcastData = new byte[128];
            int position = 0;
            byte[] bytes;
            if (configItems.acqStart != null)
            {
                bytes = new byte[] { 0x10, 0x00, 0x01, 0x04, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.acqStart, bytes).CopyTo(boardcastData, position);
                position += 8;
            }
            if (configItems.interval != 0)
            {
                bytes = new byte[] { 0x10, 0x00, 0x01, 0x05, 0x00, 0x02, 0x00, 0x00 };
                // A short gives two bytes in machine order, filling offsets 6 and 7. On a
                // little-endian host, an interval of 300 (0x012C) is written as 2C 01.
                byte[] interval = System.BitConverter.GetBytes(configItems.interval);
                interval.CopyTo(bytes, 6);
                bytes.CopyTo(boardcastData, position);
                position += 8;
            }
            if(configItems.times!=0 )
            {
                bytes = new byte[] { 0x10, 0x00, 0x01, 0x06, 0x00, 0x02, 0x00, 0x00 };
                byte[] times = System.BitConverter.GetBytes(configItems.times);
                times.CopyTo(bytes, 6);
                bytes.CopyTo(boardcastData, position);
                position += 8;
            }
            if(configItems.repeat!=0)
            {
                bytes = new byte[] { 0x10, 0x00, 0x00, 0x0a, 0x00, 0x01, 0x00 };
                // Convert.ToByte throws OverflowException for values outside 0 to 255, and the
                // exception propagates out of ExecuteCommand.
                byte repeat = System.Convert.ToByte(configItems.repeat);
                bytes[6] = repeat;
                bytes.CopyTo(boardcastData, position);
                position += 7;
            }
            if (configItems.thresh != 0)
            {
                bytes = new byte[] { 0x10, 0x00, 0x09, 0x00, 0x00, 0x04, 0x00, 0x00, 0x00, 0x00 };
                // The float threshold fills the four bytes at offsets 6 to 9.
                byte[] thresh = System.BitConverter.GetBytes(configItems.thresh);
                thresh.CopyTo(bytes, 6);
                bytes.CopyTo(boardcastData, position);
                position += 10; 
            }
            if (configItems.Channel1TurnOnTime != null)
            {
                bytes = new byte[] { 0x10, 0x00, 0x02, 0x01, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.Channel1TurnOnTime, bytes).CopyTo(boardcastData, position);
                position += 8;
            }
            if (configItems.Channel1TurnOffTime != null)
            {
                bytes = new byte[] { 0x10, 0x00, 0x02, 0x02, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.Channel1TurnOffTime, bytes).CopyTo(boardcastData, position);
                position += 8;
            }
            if (configItems.Channel2TurnOnTime != null)
            {
                bytes = new byte[] { 0x10, 0x00, 0x02, 0x03, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.Channel2TurnOnTime, bytes).CopyTo(boardcastData, position);
                position += 8;
            }
            if (configItems.Channel2TurnOffTime != null)
            {
                bytes = new byte[] { 0x10, 0x00, 0x02, 0x04, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.Channel2TurnOffTime, bytes).CopyTo(boardcastData, position);
                position += 8;
            }
            if (configItems.RemoteControl != null)
            {
                bytes = new byte[] { 0x50, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00 };
                // RemoteControl is read as hexadecimal text, so "1A" becomes 26. Text that is not
                // hex or exceeds FF throws.
                byte RemoteControl = System.Convert.ToByte(configItems.RemoteControl,16);
                bytes[6] = RemoteControl;
                bytes.CopyTo(boardcastData, position);
                position += 7;
            }
            if (configItems.SetBrightness!=0)
            {
                bytes = new byte[] { 0x10, 0x00, 0x02, 0x05, 0x00, 0x01, 0x00 };
                byte SetBrightness = System.Convert.ToByte(configItems.SetBrightness);
                bytes[6] = SetBrightness;
                bytes.CopyTo(boardcastData, position);
                position += 7;
            }

            return boardcastData.Take(position).ToArray();

        }
        /// <summary>
        /// Converts an HH:mm style string to minutes after midnight and writes them as a short into
        /// offsets 6 and 7 of the given template, which is changed in place and returned. For
        /// example, "18:30" gives 18*60+30 = 1110. Only characters 0-1 and 3-4 are read, so
        /// one-digit hours or minutes fail to parse.
        /// </summary>
        private byte[] getTimeTag(string time,byte[] tag)
        {
            short value = (short)(System.Convert.ToInt16(time.Substring(0, 2)) * 60 + System.Convert.ToInt16(time.Substring(3, 2)));
            byte[] by = System.BitConverter.GetBytes(value);
            by.CopyTo(tag, 6);
            return tag;
        }
    }
}
