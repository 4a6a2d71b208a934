using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace Welvidor.BelviLix.Common.Utility.Services
{
    /// <summary>
    /// Sends a GET to a REST server and reads the JSON array it answers as a list of data contracts.
    /// </summary>
    public static class AsyncHttpRestClient<T>
    {
        /// <summary>
        /// Throws HttpRespException when the server answers with an error status, and
        /// TaskCanceledException when no answer comes within timeout milliseconds.
        /// </summary>
        public static async Task<List<T>> ExecuteRequestAsync(string baseUrl, string resource, int timeout)
        {
            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
                using (HttpResponseMessage response = await client.GetAsync(baseUrl.TrimEnd('/') + resource))
                {
                    if (!response.IsSuccessStatusCode)
                        throw new HttpRespException(response.StatusCode, response.ReasonPhrase);
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        var serializer = new DataContractJsonSerializer(typeof(List<T>));
                        return (List<T>)serializer.ReadObject(stream);
                    }
                }
            }
        }
    }
}
