// Stand-in for SuperSocket 1.6's AppServer (SuperSocket is not served by NuGet): a TCP listener
// that reads UTF-8 lines and hands each to the command named by its key.
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Protocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SuperSocket.SocketBase
{
    public class AppServer<TAppSession> where TAppSession : AppSession<TAppSession, StringRequestInfo>, new()
    {
        private readonly ConcurrentDictionary<string, TAppSession> sessions = new ConcurrentDictionary<string, TAppSession>();
        private readonly Dictionary<string, CommandBase<TAppSession, StringRequestInfo>> commands;
        private TcpListener listener;

        public AppServer()
        {
            // The commands for this session type, found in the assembly of the concrete server.
            this.commands = this.GetType().Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(CommandBase<TAppSession, StringRequestInfo>).IsAssignableFrom(t))
                .ToDictionary(t => t.Name, t => (CommandBase<TAppSession, StringRequestInfo>)Activator.CreateInstance(t));
        }

        public ILog Logger { get; } = new ConsoleLog();

        /// <summary>
        /// This stub only creates a listener on all addresses and always returns true, so an
        /// unusable port fails later in Start; SuperSocket's Setup validates its configuration and
        /// can return false.
        /// </summary>
        public bool Setup(int port)
        {
            this.listener = new TcpListener(IPAddress.Any, port);
            return true;
        }

        public bool Start()
        {
            try
            {
                this.listener.Start();
            }
            catch (SocketException e)
            {
                this.Logger.Error("Failed to listen: " + e.Message);
                return false;
            }
            Task.Run(this.accept);
            return true;
        }

        public IEnumerable<TAppSession> GetAllSessions()
        {
            return this.sessions.Values;
        }

        protected virtual void ExecuteCommand(TAppSession session, StringRequestInfo requestInfo)
        {
            if (this.commands.TryGetValue(requestInfo.Key, out CommandBase<TAppSession, StringRequestInfo> command))
                command.ExecuteCommand(session, requestInfo);
            else
                session.Logger.Error("Unknown request key: " + requestInfo.Key);
        }

        private async Task accept()
        {
            while (true)
            {
                TcpClient client = await this.listener.AcceptTcpClientAsync();
                _ = Task.Run(() => this.run(client));
            }
        }

        private void run(TcpClient client)
        {
            TAppSession session = new TAppSession();
            session.initialize(client, this.Logger);
            this.sessions[session.SessionID] = session;
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    string key = space < 0 ? line : line.Substring(0, space);
                    string body = space < 0 ? "" : line.Substring(space + 1);
                    try
                    {
                        this.ExecuteCommand(session, new StringRequestInfo(key, body, body.Split(' ')));
                    }
                    catch (Exception e)
                    {
                        session.Logger.Error(e.ToString());
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The connection was closed while reading.
            }
            finally
            {
                this.sessions.TryRemove(session.SessionID, out _);
                session.Close();
            }
        }
    }
}
