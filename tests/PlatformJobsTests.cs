/*
 * Drives the platform port: each test announces a hub, connects the platform, sends LampConfig
 * lines with a JSON body, and checks the exact line the hub receives. That line is the device
 * type, the device code and the hex of the PDU bytes followed by the encoded configuration tags.
 */
using Xunit;

namespace SensorHub.Lamp.Tests
{
    public class PlatformJobsTests
    {
        [Fact]
        public void queryReachesTheHub()
        {
            using Peer hub = Peer.hub("HUB-Q");
            using Peer platform = Peer.platform();
            platform.send("LampConfig Query LAMP0001 {\"bType\":\"LampQuery\",\"concentratorCode\":\"HUB-Q\"} 1765634760");

            // A query sends PDU 0190 only, since dispatchQueryMessage passes no configuration
            // tags.
            Assert.Equal("05 LAMP0001 0190", hub.receive());
        }

        [Fact]
        public void configurationReachesTheHub()
        {
            using Peer hub = Peer.hub("HUB01");
            using Peer platform = Peer.platform();
            platform.send("LampConfig Config LAMP0001 {\"bType\":\"LampConfig\",\"concentratorCode\":\"HUB01\",\"netType\":\"433\",\"configItems\":{\"interval\":300,\"Channel1TurnOnTime\":\"18:30\"}} 1765634760");

            // 10000105 with 2C01 is the interval 300 in little-endian; 10000201 with 5604 is 1110
            // minutes, that is 18:30.
            Assert.Equal("05 LAMP0001 03901000010500022C011000020100025604", hub.receive());
        }

        [Fact]
        public void everyConfigItemIsEncodedInOrder()
        {
            using Peer hub = Peer.hub("HUB-A");
            using Peer platform = Peer.platform();
            platform.send("LampConfig Config LAMP0001 {\"bType\":\"LampConfig\",\"concentratorCode\":\"HUB-A\",\"netType\":\"433\",\"configItems\":{"
                + "\"acqStart\":\"08:00\",\"interval\":300,\"times\":3,\"repeat\":2,\"thresh\":1.5,\"Channel1TurnOnTime\":\"18:30\",\"Channel1TurnOffTime\":\"06:15\","
                + "\"Channel2TurnOnTime\":\"19:00\",\"Channel2TurnOffTime\":\"05:45\",\"RemoteControl\":\"1F\",\"SetBrightness\":80}} 1765634760");

            // Times are minutes since midnight in little-endian, for example 08:00 as 480 gives
            // E001, and thresh 1.5 is the float 0000C03F.
            string tags = "100001040002E001" + "1000010500022C01" + "1000010600020300" + "1000000A000102" + "1000090000040000C03F"
                + "1000020100025604" + "1000020200027701" + "1000020300027404" + "1000020400025901" + "5000000100011F" + "10000205000150";
            // Eleven tags of 87 bytes in all, checked as hex characters.
            Assert.Equal(87 * 2, tags.Length);
            Assert.Equal("05 LAMP0001 0390" + tags, hub.receive());
        }

        [Fact]
        public void mistakesAreLoggedAndSendNothing()
        {
            using Peer hub = Peer.hub("HUB-M");
            using Peer platform = Peer.platform();
            // An unknown key is logged by the server and runs no command.
            platform.send("FOO bar");
            platform.send("LampConfig Other LAMP0001 {\"bType\":\"LampOther\",\"concentratorCode\":\"HUB-M\"} 1765634760");
            platform.send("LampConfig Query LAMP0001 {\"bType\":\"LampQuery\",\"concentratorCode\":\"HUB-NONE\"} 1765634760");
            platform.send("LampConfig Query LAMP0001 notjson 1765634760");
            // The only valid request comes last, so the first line the hub receives shows that
            // none of the earlier ones sent anything.
            platform.send("LampConfig Query LAMP0003 {\"bType\":\"LampQuery\",\"concentratorCode\":\"HUB-M\"} 1765634760");

            Assert.Equal("05 LAMP0003 0190", hub.receive());
            Assert.Contains("Unknown request key: FOO", Peer.Log);
            Assert.Contains("业务类型bType无法识别：LampOther", Peer.Log);
            Assert.Contains("集中器未连接：HUB-NONE", Peer.Log);
            // The server logs the whole exception text, so the type name of the JSON parse failure
            // appears in the log.
            Assert.Contains("JsonReaderException", Peer.Log);
        }
    }
}
