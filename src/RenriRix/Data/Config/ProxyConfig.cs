using System.Net;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The proxy that downloads go through: the system's.
    /// </summary>
    public class ProxyConfig
    {
        public IWebProxy ActiveWebProxy => WebRequest.DefaultWebProxy;
    }
}
