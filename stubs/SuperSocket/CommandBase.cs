// Stand-in for SuperSocket 1.6's CommandBase (SuperSocket is not served by NuGet).
namespace SuperSocket.SocketBase.Command
{
    /// <summary>
    /// A command is found by its class name, which equals the key of the request line.
    /// </summary>
    public abstract class CommandBase<TAppSession, TRequestInfo>
    {
        public abstract void ExecuteCommand(TAppSession session, TRequestInfo requestInfo);
    }
}
