using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// A concentrator's connection on the device port.
    /// </summary>
    public class RaldezaSession : AppSession<RaldezaSession, StringRequestInfo>
    {
        /// <summary>
        /// The concentrator's address, the sender of its frames.
        /// </summary>
        public string HubAddr { get; set; }
    }

    /// <summary>
    /// The third-party platform's connection on the platform port.
    /// </summary>
    public class ThirdpartySession : AppSession<ThirdpartySession, StringRequestInfo>
    {
    }

    public class RaldezaServer : AppServer<RaldezaSession>
    {
        protected override void ExecuteCommand(RaldezaSession session, StringRequestInfo requestInfo)
        {
            if (requestInfo.Parameters.Length > 1)
            {
                session.HubAddr = requestInfo.Parameters[1];
            }
            base.ExecuteCommand(session, requestInfo);
        }
    }

    public class ThirdpartyServer : AppServer<ThirdpartySession>
    {
    }
}
