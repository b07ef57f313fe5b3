using Newtonsoft.Json;
using SensorHub.Servers.Commands.RALDEZACommands;
using SensorHub.Servers.JsonFormat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SensorHub.Servers
{
    /// <summary>
    /// What the device and platform commands share: the frame rules and the two servers.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The device port's server, where the concentrators connect.
        /// </summary>
        public static RaldezaServer RaldezaServer;

        /// <summary>
        /// The platform port's server.
        /// </summary>
        public static ThirdpartyServer ThirdpartyServer;

        private static readonly Dictionary<string, byte> devTypes = new Dictionary<string, byte> { { "Lamp", 5 } };

        /// <summary>
        /// Names the operation in the first byte of the PDU, e.g. "0590" is a TrapRequest.
        /// </summary>
        public static string getOpeTypeByPdu(string pdu)
        {
            switch (pdu.Substring(0, 2))
            {
                case "01":
                    return "GetRequest";
                case "02":
                    return "GetResponse";
                case "03":
                    return "SetRequest";
                case "04":
                    return "SetResponse";
                case "05":
                    return "TrapRequest";
                case "06":
                    return "TrapResponse";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// The operation code that answers opeType; a failure sets bit 0x80.
        /// </summary>
        public static byte getRespOperType(string opeType, bool isSuccess)
        {
            byte code;
            switch (opeType)
            {
                case "GetRequest":
                case "GetResponse":
                    code = 0x02;
                    break;
                case "SetRequest":
                case "SetResponse":
                    code = 0x04;
                    break;
                case "TrapRequest":
                case "TrapResponse":
                    code = 0x06;
                    break;
                default:
                    code = 0x00;
                    break;
            }
            return isSuccess ? code : (byte)(code | 0x80);
        }

        /// <summary>
        /// Reads the tags of a frame's hex data: OID 4 bytes, value length 2 bytes big-endian, value.
        /// Numbers inside values are little-endian. Bad hex is logged and the tags read so far are kept.
        /// </summary>
        public static List<Tag> getTags(string dataValue, RaldezaSession session)
        {
            List<Tag> tags = new List<Tag>();
            try
            {
                int position = 0;
                while (position < dataValue.Length)
                {
                    string oid = dataValue.Substring(position, 8).ToUpper();
                    int len = Convert.ToInt32(dataValue.Substring(position + 8, 4), 16);
                    string value = dataValue.Substring(position + 12, len * 2);
                    position += 12 + len * 2;
                    if (oid == "10000101")
                    {
                        tags.Add(new SystemDateTag { Oid = oid, CollectDate = "20" + getByte(value, 0).ToString("00") + "-" + getByte(value, 1).ToString("00") + "-" + getByte(value, 2).ToString("00") });
                    }
                    else if (oid.StartsWith("600000"))
                    {
                        int minutes = getByte(value, 0) | getByte(value, 1) << 8;
                        tags.Add(new UploadTag
                        {
                            Oid = oid,
                            BizType = Convert.ToInt32(oid.Substring(6, 2), 16),
                            CollectTime = (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00") + ":00",
                            CollectInter = getByte(value, 2) | getByte(value, 3) << 8,
                            DataValue = value.Substring(8),
                            Len = len - 4
                        });
                    }
                    else if (oid == "10000206")
                    {
                        tags.Add(new SensorException0Tag { Oid = oid, state = getByte(value, 0) });
                    }
                    else if (oid == "10000207")
                    {
                        tags.Add(new SensorException1Tag { Oid = oid, state = getByte(value, 0) });
                    }
                    else
                    {
                        tags.Add(new Tag { Oid = oid });
                    }
                }
            }
            catch (Exception e)
            {
                session.Logger.Error("TAG解析出错：" + dataValue + "，" + e.Message);
            }
            return tags;
        }

        private static byte getByte(string hex, int index)
        {
            return Convert.ToByte(hex.Substring(index * 2, 2), 16);
        }

        /// <summary>
        /// Sends "devType devCode content" to a concentrator, which passes it on to the device.
        /// </summary>
        public static void sender433Config(RaldezaSession session, string devCode, byte[] content, byte devType)
        {
            string msg = devType.ToString("X2") + " " + devCode + " " + Convert.ToHexString(content);
            session.Send(msg + "\r\n");
            session.Logger.Info("往集中器" + session.HubAddr + "下发数据：" + msg);
        }

        /// <summary>
        /// Sends msg to every connected platform session; false when none is connected.
        /// </summary>
        public static bool SendMessage(string msg)
        {
            bool sent = false;
            foreach (ThirdpartySession session in ThirdpartyServer.GetAllSessions())
            {
                session.Send(msg + "\r\n");
                sent = true;
            }
            return sent;
        }

        /// <summary>
        /// Tells the platform that the device confirmed a configuration.
        /// </summary>
        public static void sendSetResponse(RaldezaSession session, string devCode, string devName)
        {
            string msg = JsonConvert.SerializeObject(new Json("SetResponse", devName, devCode, null, DateTimeOffset.Now.ToUnixTimeMilliseconds()));
            if (SendMessage(msg))
                session.Logger.Info("往第三方发送数据：" + msg);
            else
                session.Logger.Info("未连接上第三方服务器");
        }

        /// <summary>
        /// Sends a query to the device through the concentrator that announced concentratorCode.
        /// </summary>
        public static void dispatchQueryMessage(ThirdpartySession session, string devName, string oid, string concentratorCode, byte[] czAndDx)
        {
            dispatchConfigMessage(session, devName, oid, null, concentratorCode, czAndDx, new byte[0]);
        }

        /// <summary>
        /// Sends a configuration to the device through the concentrator that announced concentratorCode.
        /// </summary>
        public static void dispatchConfigMessage(ThirdpartySession session, string devName, string oid, string netType, string concentratorCode, byte[] czAndDx, byte[] configTags)
        {
            RaldezaSession hub = RaldezaServer.GetAllSessions().FirstOrDefault(s => s.HubAddr == concentratorCode);
            if (hub == null)
            {
                session.Logger.Info("集中器未连接：" + concentratorCode);
                return;
            }
            sender433Config(hub, oid, czAndDx.Concat(configTags).ToArray(), devTypes[devName]);
        }
    }
}
