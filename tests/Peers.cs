using SensorHub.Servers;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SensorHub.Lamp.Tests
{
    /// <summary>
    /// A hub or platform client on loopback, against the servers that Program.start runs once for
    /// all tests. The servers' console log is kept for the tests to read.
    /// </summary>
    public class Peer : IDisposable
    {
        private const int DevicePort = 16000;
        private const int PlatformPort = 16001;
        private static readonly StringWriter log = new StringWriter();

        static Peer()
        {
            Console.SetOut(TextWriter.Synchronized(log));
            Assert.True(Program.start(DevicePort, PlatformPort));
        }

        private readonly TcpClient client;
        private readonly StreamReader reader;

        private Peer(int port)
        {
            this.client = new TcpClient("127.0.0.1", port);
            this.client.ReceiveTimeout = 5000;
            this.reader = new StreamReader(this.client.GetStream(), Encoding.UTF8);
        }

        public static string Log => log.ToString();

        /// <summary>
        /// A concentrator that has announced hubAddr with an empty TrapRequest, acknowledged.
        /// </summary>
        public static Peer hub(string hubAddr)
        {
            Peer hub = new Peer(DevicePort);
            hub.send("Lamp 05 " + hubAddr + " 1 LAMP0001 0 0 0590 0  1");
            Assert.Equal("05 LAMP0001 0690", hub.receive());
            return hub;
        }

        /// <summary>
        /// The only platform client, once the server has registered it.
        /// </summary>
        public static Peer platform()
        {
            waitForPlatforms(false);
            Peer platform = new Peer(PlatformPort);
            waitForPlatforms(true);
            return platform;
        }

        public static void waitForPlatforms(bool any)
        {
            Assert.True(SpinWait.SpinUntil(() => Common.ThirdpartyServer.GetAllSessions().Any() == any, 5000));
        }

        public void send(string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            this.client.GetStream().Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The next line, or null when the server closed the connection.
        /// </summary>
        public string receive()
        {
            return this.reader.ReadLine();
        }

        public void Dispose()
        {
            this.client.Close();
        }
    }
}
