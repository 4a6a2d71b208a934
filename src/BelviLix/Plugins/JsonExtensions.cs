/*
 * Lets a JSON string be turned into a T with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace BelviLix.Plugins
{
    public static class JsonExtensions
    {
        public static T DeserializeObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
