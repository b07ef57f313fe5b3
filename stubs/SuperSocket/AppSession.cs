// Stand-in for SuperSocket 1.6's AppSession (SuperSocket is not served by NuGet).
using SuperSocket.SocketBase.Logging;
using System;
using System.Net.Sockets;
using System.Text;

namespace SuperSocket.SocketBase
{
    /// <summary>
    /// One TCP connection.
    /// </summary>
    public class AppSession<TAppSession, TRequestInfo>
    {
        private TcpClient client;
        private bool closed;

        public string SessionID { get; private set; }

        public ILog Logger { get; private set; }

        internal void initialize(TcpClient client, ILog logger)
        {
            this.client = client;
            this.Logger = logger;
            this.SessionID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Writes the text as it is, in UTF-8; does nothing once the session is closed.
        /// </summary>
        public void Send(string message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            lock (this)
            {
                if (this.closed) return;
                this.client.GetStream().Write(bytes, 0, bytes.Length);
            }
        }

        public void Close()
        {
            lock (this)
            {
                if (this.closed) return;
                this.closed = true;
                this.client.Close();
            }
        }
    }
}
