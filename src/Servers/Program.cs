/*
 * Starts the device and platform servers on two ports and then parks the main thread while their
 * listeners serve connections on pool threads. The tests call start directly with their own ports.
 */
using System.Threading;

namespace SensorHub.Servers
{
    public class Program
    {
        /// <summary>
        /// Arguments: [devicePort] [platformPort], 6000 and 6001 by default.
        /// </summary>
        public static int Main(string[] args)
        {
            // int.Parse throws on a non-numeric argument, so a bad port ends Main with an
            // exception rather than exit code 1.
            int devicePort = args.Length > 0 ? int.Parse(args[0]) : 6000;
            int platformPort = args.Length > 1 ? int.Parse(args[1]) : 6001;
            if (!start(devicePort, platformPort))
            {
                return 1;
            }
            // The accept loops run as tasks, so without this wait Main would return and the
            // process would exit.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Starts the device server and the platform server and hands them to Common.
        /// </summary>
        public static bool start(int devicePort, int platformPort)
        {
            Common.RaldezaServer = new RaldezaServer();
            Common.ThirdpartyServer = new ThirdpartyServer();
            // The checks short-circuit left to right, so the platform server is not set up once
            // the device server fails.
            if (!Common.RaldezaServer.Setup(devicePort) || !Common.RaldezaServer.Start()
                || !Common.ThirdpartyServer.Setup(platformPort) || !Common.ThirdpartyServer.Start())
            {
                Common.RaldezaServer.Logger.Error("服务启动失败！");
                return false;
            }
            Common.RaldezaServer.Logger.Info("服务启动成功，设备端口：" + devicePort + "，第三方端口：" + platformPort);
            return true;
        }
    }
}
