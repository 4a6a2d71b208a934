using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using RenriRix.Data;
using RenriRix.Data.Config;
using RenriRix.Enums;

namespace RenriRix
{
    /// <summary>
    /// The controller's configuration: the runtime it was started in, and the configuration
    /// (endpoints and features) loaded from the offline copy or from the cloud.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// Raised while the hosting application runs its own Connect code.
        /// </summary>
        public static bool IsInsideConnectCode { get; set; }

        public static string DialogTitle { get; set; }

        public static ControllerRuntimeInfo Runtime { get; private set; }

        public static ConfigParameter Parameter { get; private set; }

        public static ConfigLoadStatus ConfigLoadStatus { get; private set; } = ConfigLoadStatus.NotLoaded;

        public static bool IsLoadingConfig { get; private set; }

        public static bool PreviousConfigLoadAttemptFailed { get; private set; }

        public static DateTime ConfigLoadTimestampUtc { get; private set; }

        public static DateTime LastOnlineConfigLoadAttemptEndedTimestampUtc { get; private set; }

        public static FeatureConfig Feature { get; private set; } = new FeatureConfig(new ConfigData());

        public static EndpointConfig Endpoint { get; private set; } = new EndpointConfig(new ConfigData());

        public static void InitializeRuntime(ControllerRuntimeInfo runtimeInfo)
        {
            Runtime = runtimeInfo;
            DialogTitle = runtimeInfo.DialogTitle;
        }

        public static void Initialize(ConfigParameter parameter)
        {
            Parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
        }

        /// <summary>
        /// Loads the offline copy shipped with the application.
        /// </summary>
        public static void LoadOfflineConfig()
        {
            string path = Parameter.OfflineConfigFile;
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ConfigManager).Assembly.CodeBase).LocalPath), path);
            }
            Load(() => File.ReadAllText(path), ConfigLoadStatus.Offline);
        }

        /// <summary>
        /// Loads the configuration from the cloud. On failure the configuration loaded before stays
        /// in use and the exception is passed on.
        /// </summary>
        public static void LoadOnlineConfig()
        {
            try
            {
                Load(() =>
                {
                    using WebClient client = new WebClient();
                    return client.DownloadString(Parameter.ConfigUrl);
                }, ConfigLoadStatus.Online);
            }
            finally
            {
                LastOnlineConfigLoadAttemptEndedTimestampUtc = DateTime.UtcNow;
            }
        }

        private static void Load(Func<string> read, ConfigLoadStatus status)
        {
            IsLoadingConfig = true;
            try
            {
                ConfigData data = JsonConvert.DeserializeObject<ConfigData>(read()) ?? throw new InvalidDataException("The configuration is empty.");
                Feature = new FeatureConfig(data);
                Endpoint = new EndpointConfig(data);
                ConfigLoadStatus = status;
                ConfigLoadTimestampUtc = DateTime.UtcNow;
                PreviousConfigLoadAttemptFailed = false;
            }
            catch
            {
                PreviousConfigLoadAttemptFailed = true;
                throw;
            }
            finally
            {
                IsLoadingConfig = false;
            }
        }
    }
}
