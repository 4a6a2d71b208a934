using System.Net;

namespace Welvidor.BelviLix.Common.Utility.Services
{
    /// <summary>
    /// A REST server answered with an error status.
    /// </summary>
    public class HttpRespException : System.Exception
    {
        public HttpRespException(HttpStatusCode statusCode, string reason)
            : base($"{(int)statusCode} {reason}")
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
