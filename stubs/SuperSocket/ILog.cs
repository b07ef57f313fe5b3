// Stand-in for SuperSocket 1.6's logging (SuperSocket is not served by NuGet).
using System;

namespace SuperSocket.SocketBase.Logging
{
    public interface ILog
    {
        void Info(string message);

        void Error(string message);
    }

    /// <summary>
    /// Writes one console line per call: time, level, text.
    /// </summary>
    public class ConsoleLog : ILog
    {
        public void Info(string message)
        {
            this.write("INFO", message);
        }

        public void Error(string message)
        {
            this.write("ERROR", message);
        }

        private void write(string level, string message)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff") + " [" + level + "] " + message);
        }
    }
}
