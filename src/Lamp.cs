/*
 * Handles one frame from a single-lamp controller, with the path chosen by the operation type
 * decoded from the message attribute. Set responses are answered through Common, while trap, set
 * and get requests are only logged. Anything else is treated as an upload: its tags are parsed and
 * folded into at most one data record plus a list of alarm names, sendMessage forwards them to the
 * third-party server, and the device is acknowledged. Tag order matters, because the date from a
 * SystemDateTag only reaches upload tags that come after it.
 */
using Newtonsoft.Json;
using SensorHub.Servers;
using SensorHub.Servers.Commands.RALDEZACommands;
using SensorHub.Servers.JsonFormat;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using System;
using System.Collections.Generic;

namespace SensorHub.Lamp
{
    public class Lamp : CommandBase<RaldezaSession, StringRequestInfo>
    {
        public override void ExecuteCommand(RaldezaSession session, StringRequestInfo requestInfo)
        {
            // Parameters are positional, so a frame with fewer than ten parameters throws here
            // before anything is logged.
            string requestType = requestInfo.Parameters[0];
            string sender = requestInfo.Parameters[1];
            string seq = requestInfo.Parameters[2];
            string targetDevice = requestInfo.Parameters[3];
            string targetFactor = requestInfo.Parameters[4];
            string targetCompID = requestInfo.Parameters[5];
            string msgAttr = requestInfo.Parameters[6];
            string msgLen = requestInfo.Parameters[7];
            string dataValue = requestInfo.Parameters[8];
            string oid = requestInfo.Parameters[9];

            // An oid containing "-" gets a bare HTTP 200 and the session is closed; nothing else
            // is done with the frame.
            if(oid.Contains("-"))
            {
                session.Send("HTTP/1.1 200 OK\r\n\r\n\r\n");
                session.Close();
                return;
            }

            string devName = "单灯控制器";
            string opeType = Common.getOpeTypeByPdu(msgAttr);

            session.Logger.Info("AD接收数据:" + requestInfo.Body);
            session.Logger.Info("设备类型:" + devName);
            session.Logger.Info("操作类型:" + opeType);
            session.Logger.Info("会话:" + session.HubAddr + "," + session.SessionID);

            /*SetResponse*/
            if (opeType == "SetResponse")
            {
                Common.sendSetResponse(session, targetDevice, "Lamp");
            }
            else
            /*TrapResponse*/
            if (opeType == "TrapResponse")
            {
                session.Logger.Info("绝壁是硬件发的！");
            }
            else if (opeType == "SetRequest")
            {
                session.Logger.Info("绝壁是硬件发的！");
            }
            else if (opeType == "GetRequest")
            {
                session.Logger.Info("绝壁是硬件发的！");
            }
            else
            {
                List<Tag> tagList = Common.getTags(dataValue,session);
                // Date stays empty until a SystemDateTag is seen, so an upload tag that comes
                // before it is parsed from its collect time alone.
                string Date = "";
                List<string> eventList = new List<string>();
                List<DatasJson> datasList = new List<DatasJson>();
                string uptime = null;
                // -1 marks a channel slot as not yet filled. The same -1 is what LampDatasJson
                // drops from the JSON for channel two.
                float electricity_1 = -1;
                float voltage_1 = -1;
                float electricity_2 = -1;
                float voltage_2 = -1;
                try
                {
                    foreach (Tag tag in tagList)
                    {
                        if (tag is UploadTag)
                        {
                            UploadTag uploadTag = tag as UploadTag;
                            switch (uploadTag.BizType)
                            {
                                case 14:
                                    TagHandler ElectricityHandler = new ElectricityTagHandler();
                                    ElectricityHandler.resolve(tag, session);
                                    if (ElectricityHandler.DataList.Count > 0)
                                    {
                                        // The first current tag fills channel one and fixes
                                        // uptime, and later ones overwrite channel two. A tag with
                                        // no data resolves to -1, which leaves channel one still
                                        // unfilled. So with tags of -1 and then 2.5, both go to
                                        // channel one and uptime comes from the second.
                                        if(electricity_1 == -1)
                                        {
                                            DateTime readTime = Convert.ToDateTime(Date + " " + ElectricityHandler.CollecTime);
                                            // Builds uptime as the fourteen-digit yyyyMMddHHmmss
                                            // form of the parsed reading time.
                                            uptime = readTime.ToString("yyyy") + readTime.ToString("MM") + readTime.ToString("dd") + readTime.ToString("HH") + readTime.ToString("mm") + readTime.ToString("ss");
                                            electricity_1 = (float)ElectricityHandler.DataList[0];
                                        }
                                        else
                                        {
                                            electricity_2 = (float)ElectricityHandler.DataList[0];
                                        }
                                        
                                    }
                                    break;
                                case 15:
                                    TagHandler VoltageHandler = new VoltageTagHandler();
                                    VoltageHandler.resolve(tag, session);
                                    if (VoltageHandler.DataList.Count > 0)
                                    {
                                        // Voltage tags follow the same first-fills-channel-one
                                        // rule but never set uptime.
                                        if (voltage_1 == -1)
                                        {
                                            voltage_1 = (float)VoltageHandler.DataList[0];
                                        }
                                        else
                                        {
                                            voltage_2 = (float)VoltageHandler.DataList[0];
                                        }
                                    }
                                    break;
                                default:
                                    session.Logger.Info("未知业务类型！");
                                    break;
                            }
                        }
                        else if(tag != null && tag is SystemDateTag)
                        {
                            SystemDateTag systemDateTag = tag as SystemDateTag;
                            Date = systemDateTag.CollectDate;
                        }
                        else if (tag != null && tag is SensorException0Tag)
                        {
                            SensorException0Tag sensorException0Tag = tag as SensorException0Tag;
                            int state = sensorException0Tag.state;
                            if (state == 0)
                            {
                                continue;
                            }
                            else
                            {
                                // Channel-one states map directly to names, so state 1 gives
                                // LampChannel1TurnOnFail. A state of 0 is skipped and produces no
                                // event.
                                eventList.Add(getLampAlarm(state));
                                session.Logger.Info("通道一发送容错信息：oid：" + tag.Oid + ";value:" + state);
                            }
                        }
                        else if (tag != null && tag is SensorException1Tag)
                        {
                            SensorException1Tag sensorException1Tag = tag as SensorException1Tag;
                            int state = sensorException1Tag.state;
                            if (state == 0)
                            {
                                continue;
                            }
                            else
                            {
                                // Channel-two states are shifted by four into the channel-two
                                // names: state 1 becomes 5, LampChannel2TurnOnFail, and state 15
                                // becomes 19, LampChannel2Unknown.
                                eventList.Add(getLampAlarm(state + 4));
                                session.Logger.Info("通道二发送容错信息：oid：" + tag.Oid + ";value:" + state);
                            }
                        }
                    }
                    // uptime is set only once a current tag has been seen, so voltage tags alone
                    // produce no data record.
                    if (uptime != null)
                    {
                        datasList.Add(new LampDatasJson(uptime, electricity_1, voltage_1, electricity_2, voltage_2));
                    }
                    
                    // Called even when there are no events and no data, in which case sendMessage
                    // sends nothing.
                    sendMessage(session, "Lamp", targetDevice, -1, eventList, datasList, null);

                    // The device is acknowledged after forwarding, with a response type derived
                    // from the received operation type. Any exception earlier in the try, such as
                    // an unparsable reading time, skips both the forwarding and this
                    // acknowledgement.
                    byte[] ACK = new byte[2];
                    ACK[0] = Common.getRespOperType(opeType, true);
                    ACK[1] = 0x90;
                    Common.sender433Config(session, targetDevice, ACK, 5);
                }
                catch (Exception e)
                {
                    session.Logger.Error(e.ToString());
                }
            }
        }
        /// <summary>
        /// Builds one JSON envelope, passes it to Common.SendMessage and logs whether it was
        /// delivered. Events take precedence: when any exist, one Event message carrying both the
        /// events and the data records is sent and the method returns, so no separate Data message
        /// goes out. Only when there are no events is a Data message sent, and with neither nothing
        /// is sent. Serialization or send errors are logged, not rethrown.
        /// </summary>
        private void sendMessage(RaldezaSession session, string devName, string devCode, int cell, List<string> eventList, List<DatasJson> datasList, List<string> startupList)
        {
            //时间戳
            DateTime dt = System.DateTime.Now;
            String logTime = dt.ToString("yyyy") + dt.ToString("MM") + dt.ToString("dd") + dt.ToString("HH") + dt.ToString("mm") + dt.ToString("ss");
            // The epoch is taken as UTC midnight and shifted to local time, so subtracting it from
            // local Now gives milliseconds since the Unix epoch. In UTC+8, for example, the epoch
            // becomes 08:00 local.
            DateTime dateStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long timestamp = (long)(dt - dateStart).TotalMilliseconds;
            try
            {
                if (eventList != null && eventList.Count > 0)
                {
                    string msg = JsonConvert.SerializeObject(new Json("Event", devName, devCode, new LampEventJson(devName + "Event", eventList, datasList, logTime), timestamp));
                    if (Common.SendMessage(msg))
                        session.Logger.Info("往第三方发送数据：" + msg);
                    else
                        session.Logger.Info("未连接上第三方服务器");
                    return;
                }
                if (datasList != null && datasList.Count > 0)
                {
                    string msg = JsonConvert.SerializeObject(new Json("Data", devName, devCode, new DataJson(devName + "Data", cell, datasList, logTime), timestamp));
                    if (Common.SendMessage(msg))
                        session.Logger.Info("往第三方发送数据：" + msg);
                    else
                        session.Logger.Info("未连接上第三方服务器");
                }
            }
            catch (Exception e)
            {
                session.Logger.Error("往第三方发送数据出错：" + e.Message);
            }
        }

        /// <summary>
        /// Maps a state code to an event name. Codes 0 to 3 are channel one, and 4 to 7 carry the
        /// same meanings for channel two. 15 and 19 are the per-channel unknowns, and every other
        /// code yields LampChannelUnknown.
        /// </summary>
        private string getLampAlarm(int state)
        {
            switch (state)
            {
                //通道一
                case 0:
                    return "LampChannel1Normal";
                case 1:
                    return "LampChannel1TurnOnFail";
                case 2:
                    return "LampChannel1TurnOffFail";
                case 3:
                    return "LampChannel1LowElectricityAlarm";
                //通道二
                case 4:
                    return "LampChannel2Normal";
                case 5:
                    return "LampChannel2TurnOnFail";
                case 6:
                    return "LampChannel2TurnOffFail";
                case 7:
                    return "LampChannel2LowElectricityAlarm";
                case 15:
                    return "LampChannel1Unknown";
                case 19:
                    return "LampChannel2Unknown";
                default:
                    return "LampChannelUnknown";
            }
        }

    }
}
