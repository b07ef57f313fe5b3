// Stand-in for SuperSocket 1.6's StringRequestInfo (SuperSocket is not served by NuGet).
namespace SuperSocket.SocketBase.Protocol
{
    /// <summary>
    /// One request line "KEY body": Parameters is the body split on single spaces.
    /// </summary>
    public class StringRequestInfo
    {
        public StringRequestInfo(string key, string body, string[] parameters)
        {
            this.Key = key;
            this.Body = body;
            this.Parameters = parameters;
        }

        public string Key { get; private set; }

        public string Body { get; private set; }

        public string[] Parameters { get; private set; }
    }
}
