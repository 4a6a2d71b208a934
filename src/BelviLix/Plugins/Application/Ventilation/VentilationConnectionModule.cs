/*
 * Calls the selection tool web service synchronously. Each call builds an HttpClient on the
 * customer's base URL with a basic-authentication header, sends one request and blocks on the
 * result. Login checks the credentials against the login endpoint and stores them in CustomerData
 * and the registry only on success. The project calls return the name or id field of the JSON
 * reply, or null on a non-success status.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using BelviLix.Plugins.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLix.Plugins.Application.Ventilation
{
    /// <summary>
    /// The selection tool service at CustomerData.SelectionToolUrl: login, and projects read and created
    /// with the user's credentials (basic authentication).
    /// </summary>
    public class VentilationConnectionModule
    {
        private const string RegistryKey = "HKEY_CURRENT_USER\\SOFTWARE\\Privoza\\BelviLix Plugin";

        /// <summary>A successful login keeps the credentials for the next window (logout clears them).</summary>
        public bool Login(string username, string password)
        {
            // A null or empty username is refused without a request; the password may be empty.
            if (string.IsNullOrEmpty(username))
                return false;

            using (var client = CreateClient(username, password))
            {
                // GetResult rethrows a failure directly instead of wrapped in an
                // AggregateException; network errors are not caught here.
                var response = client.GetAsync("login").GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    return false;
            }

            CustomerData.CustomerSpecificData.Username = username;
            CustomerData.CustomerSpecificData.Password = password;
            WinRegistryReader.WriteToRegistry(RegistryKey, "Username", username);
            WinRegistryReader.WriteToRegistry(RegistryKey, "Password", password);
            return true;
        }

        /// <summary>The project's name, or null when the service does not return it.</summary>
        public string GetSelectionToolProjectName(string username, string password, string projectId)
        {
            using (var client = CreateClient(username, password))
            {
                // The id is escaped so characters such as a slash or space stay inside one path
                // segment.
                var response = client.GetAsync("projects/" + Uri.EscapeDataString(projectId)).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    return null;

                // A reply without a name field yields null; a body that is not a JSON object
                // throws.
                return (string)JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult())["name"];
            }
        }

        /// <summary>Creates the project and returns its id, or null when the service refuses.</summary>
        public string CreateSelectionToolProject(string projectName, string username, string password, string externalId)
        {
            using (var client = CreateClient(username, password))
            {
                // The anonymous type serializes to name and externalId properties, the second
                // taking its name from the variable.
                var body = JsonConvert.SerializeObject(new { name = projectName, externalId });
                var response = client.PostAsync("projects", new StringContent(body, Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    return null;

                return (string)JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult())["id"];
            }
        }

        private static HttpClient CreateClient(string username, string password)
        {
            // Relative paths such as login resolve against BaseAddress, so the URL needs a
            // trailing slash or its last segment is replaced.
            var client = new HttpClient { BaseAddress = new Uri(CustomerData.CustomerSpecificData.SelectionToolUrl) };
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
            return client;
        }
    }
}
