using System.Collections.Generic;
using System.Threading;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// One telemetry event: its type and the properties set on it, a later value replacing an
    /// earlier one of the same property.
    /// </summary>
    internal class DataBundle
    {
        public const string McProjectEvent = "McProject";

        private readonly Dictionary<TelemetryProperties, object> properties = new Dictionary<TelemetryProperties, object>();

        public DataBundle(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; }

        public static DataBundle CreateDefaultMcProjectBundle()
        {
            return new DataBundle(McProjectEvent);
        }

        /// <summary>
        /// The Revit version and the language of its user interface.
        /// </summary>
        public static void GetApplicationRevitTelemetryData(out string version, out string language)
        {
            version = CRevAppUtils.versionNumberString();
            language = Thread.CurrentThread.CurrentUICulture.Name;
        }

        public void SetProperty(TelemetryProperties property, string value)
        {
            properties[property] = value;
        }

        public void SetProperty(TelemetryProperties property, int value)
        {
            properties[property] = value;
        }
    }
}
