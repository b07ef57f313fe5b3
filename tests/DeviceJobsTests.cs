/*
 * Drives the device port end to end. Each test announces a hub through Peer, usually connects a
 * platform client, sends one TrapRequest line, and checks both the acknowledgement line the hub
 * gets and the JSON the platform gets. The hex frames are built from tag constants laid out as
 * Common.getTags reads them, so each expected reading follows from decoding those bytes. The last
 * test calls Common's operation helpers directly.
 */
using Newtonsoft.Json.Linq;
using SensorHub.Servers;
using Xunit;

namespace SensorHub.Lamp.Tests
{
    public class DeviceJobsTests
    {
        /// <summary>
        /// OID 10000101, length 0003, value 1A 0C 0D, which getTags turns into 2026-12-13.
        /// </summary>
        private const string Date = "1000010100031A0C0D";
        /// <summary>
        /// Business type 0x0E with length 8: 4E03 is 846 minutes, so 14:06:00; 0F00 is a 15-minute
        /// interval; 0000C03F is the little-endian float 1.5. Voltage below is type 0x0F with
        /// 00005C43, the float 220.
        /// </summary>
        private const string Current = "6000000E00084E030F000000C03F";
        private const string Voltage = "6000000F00084E030F0000005C43";

        private static JObject data(JObject message)
        {
            // The first entry of mBody.datas, where the readings of a frame land.
            return (JObject)message["mBody"]["datas"][0];
        }

        [Fact]
        public void readingsReachThePlatformAndTheFrameIsAcknowledged()
        {
            using Peer platform = Peer.platform();
            using Peer hub = Peer.hub("HUB-R");
            // Parameters[1] of this line is HUB-R, which RaldezaServer stores as the session's
            // HubAddr.
            hub.send("Lamp 05 HUB-R 1 LAMP0001 0 0 0590 37 " + Date + Current + Voltage + " 1");

            // 05 is the Lamp device type and 06 the TrapResponse code getRespOperType gives for a
            // successful TrapRequest.
            Assert.Equal("05 LAMP0001 0690", hub.receive());
            JObject message = JObject.Parse(platform.receive());
            Assert.Equal("Data", (string)message["mType"]);
            Assert.Equal("LAMP0001", (string)message["devCode"]);
            Assert.Equal(1.5f, (float)data(message)["electricity_1"]);
            Assert.Equal(220f, (float)data(message)["voltage_1"]);
            // The date tag 2026-12-13 and the upload time 14:06:00 joined without separators.
            Assert.Equal("20261213140600", (string)data(message)["uptime"]);
            // Only one current and one voltage reading were sent, so channel two stays absent.
            Assert.Null(data(message)["electricity_2"]);
            Assert.Null(data(message)["voltage_2"]);
        }

        [Fact]
        public void secondReadingsFillChannelTwoAndOtherTagsAreSkipped()
        {
            using Peer platform = Peer.platform();
            using Peer hub = Peer.hub("HUB-C");
            // Business type 0x10 has no handler and is logged as unknown; 10000999 with one byte
            // 00 becomes a plain Tag and is skipped.
            string unknownUpload = "6000001000084E030F0000000000";
            string otherTag = "10000999000100";
            hub.send("Lamp 05 HUB-C 1 LAMP0001 0 0 0590 0 " + Date + Current + Voltage + unknownUpload + otherTag
                + "6000000E00084E030F0000002040" + "6000000F00084E030F0000006643 1");

            Assert.Equal("05 LAMP0001 0690", hub.receive());
            JObject message = JObject.Parse(platform.receive());
            Assert.Equal(1.5f, (float)data(message)["electricity_1"]);
            Assert.Equal(220f, (float)data(message)["voltage_1"]);
            Assert.Equal(2.5f, (float)data(message)["electricity_2"]);
            Assert.Equal(230f, (float)data(message)["voltage_2"]);
            Assert.Contains("未知业务类型！", Peer.Log);
        }

        [Fact]
        public void faultStatesRaiseOneEventWithTheReadings()
        {
            using Peer platform = Peer.platform();
            using Peer hub = Peer.hub("HUB-F");
            // Both state tags carry 01, giving one Event message that lists both channel failures
            // and still carries the readings.
            hub.send("Lamp 05 HUB-F 1 LAMP0001 0 0 0590 0 " + Date + "10000206000101" + "10000207000101" + Current + " 1");

            JObject message = JObject.Parse(platform.receive());
            Assert.Equal("Event", (string)message["mType"]);
            Assert.Equal(new[] { "LampChannel1TurnOnFail", "LampChannel2TurnOnFail" }, message["mBody"]["eventType"].ToObject<string[]>());
            Assert.Equal(1.5f, (float)data(message)["electricity_1"]);

            // With both states back at 00 the next frame is plain Data again.
            hub.send("Lamp 05 HUB-F 1 LAMP0001 0 0 0590 0 " + Date + "10000206000100" + "10000207000100" + Current + " 1");
            Assert.Equal("Data", (string)JObject.Parse(platform.receive())["mType"]);
        }

        [Fact]
        public void setResponseIsPassedToThePlatform()
        {
            using Peer platform = Peer.platform();
            using Peer hub = Peer.hub("HUB-S");
            hub.send("Lamp 04 HUB-S 1 LAMP0002 0 0 0490 0  1");

            JObject message = JObject.Parse(platform.receive());
            Assert.Equal("SetResponse", (string)message["mType"]);
            Assert.Equal("Lamp", (string)message["devType"]);
            Assert.Equal("LAMP0002", (string)message["devCode"]);
        }

        [Fact]
        public void probeIsAnsweredAndClosedAndNothingElseRuns()
        {
            using Peer platform = Peer.platform();
            using Peer probe = Peer.hub("HUB-P");
            // The trailing "-" in place of "1" makes the hub answer with an HTTP status line and
            // two empty lines, then close the connection.
            probe.send("Lamp 05 HUB-P 1 LAMP0009 0 0 0590 0 " + Date + Current + " -");

            Assert.Equal("HTTP/1.1 200 OK", probe.receive());
            Assert.Equal("", probe.receive());
            Assert.Equal("", probe.receive());
            Assert.Null(probe.receive());

            using Peer hub = Peer.hub("HUB-P2");
            // A new hub is still served normally after the probe was closed.
            hub.send("Lamp 05 HUB-P2 1 LAMP0001 0 0 0590 0 " + Date + Current + " 1");
            Assert.Equal("LAMP0001", (string)JObject.Parse(platform.receive())["devCode"]);
        }

        [Fact]
        public void withoutPlatformTheFrameIsStillAcknowledged()
        {
            // Waits until the previous test's platform session has been removed, so SendMessage
            // finds no receiver.
            Peer.waitForPlatforms(false);
            using Peer hub = Peer.hub("HUB-N");
            // Only log text written after this offset is checked, since the log is shared by every
            // test.
            int logged = Peer.Log.Length;
            hub.send("Lamp 05 HUB-N 1 LAMP0001 0 0 0590 0 " + Date + Current + " 1");

            Assert.Equal("05 LAMP0001 0690", hub.receive());
            Assert.Contains("未连接上第三方服务器", Peer.Log.Substring(logged));
        }

        [Fact]
        public void badHexIsLoggedAndTheTagsBeforeItAreKept()
        {
            using Peer platform = Peer.platform();
            using Peer hub = Peer.hub("HUB-B");
            // "1000ZZ" is six characters, so Substring for the eight-character OID throws; getTags
            // logs it and returns the date and current tags read before.
            hub.send("Lamp 05 HUB-B 1 LAMP0001 0 0 0590 0 " + Date + Current + "1000ZZ 1");

            Assert.Equal("05 LAMP0001 0690", hub.receive());
            Assert.Equal(1.5f, (float)data(JObject.Parse(platform.receive()))["electricity_1"]);
            Assert.Contains("TAG解析出错", Peer.Log);
        }

        [Fact]
        public void answersKeepTheirOperationAndMarkFailures()
        {
            Assert.Equal("GetResponse", Common.getOpeTypeByPdu("0290"));
            Assert.Equal("Unknown", Common.getOpeTypeByPdu("0790"));
            Assert.Equal(0x02, Common.getRespOperType("GetRequest", true));
            Assert.Equal(0x04, Common.getRespOperType("SetResponse", true));
            // 0x06 with the failure bit 0x80 gives 0x86.
            Assert.Equal(0x86, Common.getRespOperType("TrapRequest", false));
        }
    }
}
