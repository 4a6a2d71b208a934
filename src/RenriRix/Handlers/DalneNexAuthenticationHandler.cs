using System.Net;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Signs DalneNex API requests with the user's token.
    /// </summary>
    public static class DalneNexAuthenticationHandler
    {
        public static void AddAuthorizationHeader(WebClient webClient, string tokenSchema, string token)
        {
            webClient.Headers[HttpRequestHeader.Authorization] = $"{tokenSchema} {token}";
        }
    }
}
