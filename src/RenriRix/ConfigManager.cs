/*
 * Holds the process-wide configuration in static state. InitializeRuntime and Initialize must run
 * first, because the network check and both loaders read Parameter. LoadOfflineConfig and
 * LoadOnlineConfig both go through Load, which parses the JSON into a ConfigData. Only on success
 * does Load replace the Feature, Endpoint, Report and Cryptography wrappers, all from that same
 * data, and record the status and time. A failed load leaves the previous wrappers in place,
 * records the error on Loader and rethrows. Before any successful load, the wrappers read an empty
 * ConfigData.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using RenriRix.Data;
using RenriRix.Data.Config;
using RenriRix.Enums;
using RenriRix.Factories;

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

        /// <summary>
        /// Stays NotLoaded until the first successful load, then names the source of the latest
        /// success.
        /// </summary>
        public static ConfigLoadStatus ConfigLoadStatus { get; private set; } = ConfigLoadStatus.NotLoaded;

        public static bool IsLoadingConfig { get; private set; }

        /// <summary>
        /// Set by each failed load and cleared by the next successful one.
        /// </summary>
        public static bool PreviousConfigLoadAttemptFailed { get; private set; }

        public static DateTime ConfigLoadTimestampUtc { get; private set; }

        /// <summary>
        /// Set after every online attempt, successful or not.
        /// </summary>
        public static DateTime LastOnlineConfigLoadAttemptEndedTimestampUtc { get; private set; }

        /// <summary>
        /// Starts on an empty ConfigData, so it is never null before a load.
        /// </summary>
        public static FeatureConfig Feature { get; private set; } = new FeatureConfig(new ConfigData());

        public static EndpointConfig Endpoint { get; private set; } = new EndpointConfig(new ConfigData());

        public static ReportConfig Report { get; private set; } = new ReportConfig(new ConfigData());

        public static CryptographyConfig Cryptography { get; private set; } = new CryptographyConfig(new ConfigData());

        /// <summary>
        /// The same instance for the whole process. Load writes its last error here.
        /// </summary>
        public static LoaderConfig Loader { get; } = new LoaderConfig();

        public static PathConfig Path { get; } = new PathConfig();

        public static ProxyConfig Proxy { get; } = new ProxyConfig();

        public static RegistryConfig Registry { get; } = new RegistryConfig();

        public static CloudApiConfig CloudApi { get; } = new CloudApiConfig();

        /// <summary>
        /// Hash of the signed-in BelviLix user's id, when one is signed in.
        /// </summary>
        public static string UserIdHash { get; set; }

        /// <summary>
        /// A network is up and, when asked, the configuration server's name resolves.
        /// </summary>
        public static bool IsNetworkAndDnsServerWorking(bool checkDnsServer, bool showErrorToUser)
        {
            try
            {
                // A missing network is raised as a WebException so that it goes through the same
                // catch as a failed name lookup.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    throw new WebException("No network is available.", WebExceptionStatus.ConnectFailure);
                }
                if (checkDnsServer)
                {
                    // The addresses are discarded; only a thrown exception matters. If Initialize
                    // has not run, Parameter is null, and that exception is caught like any other,
                    // so the method returns false.
                    Dns.GetHostAddresses(new Uri(Parameter.ConfigUrl).Host);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception never escapes: it is either shown or only logged, and the method
                // returns false.
                if (showErrorToUser)
                {
                    ErrorHandler.HandleError(ex);
                }
                else
                {
                    ErrorHandler.LogError(ex);
                }
                return false;
            }
        }

        public static void InitializeRuntime(ControllerRuntimeInfo runtimeInfo)
        {
            Runtime = runtimeInfo;
            DialogTitle = runtimeInfo.DialogTitle;
        }

        public static void Initialize(ConfigParameter parameter)
        {
            // A later call replaces the earlier parameter.
            Parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
        }

        /// <summary>
        /// Loads the offline copy shipped with the application.
        /// </summary>
        public static void LoadOfflineConfig()
        {
            string path = Parameter.OfflineConfigFile;
            // A relative name is resolved against the folder the assembly was loaded from. For
            // example, "offline.json" is read from beside the DLL, while a rooted path is used as
            // it is.
            if (!System.IO.Path.IsPathRooted(path))
            {
                path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(typeof(ConfigManager).Assembly.CodeBase).LocalPath), path);
            }
            // The read is deferred into Load, so a missing file is recorded as a failed load.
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
                    // The download runs inside Load, so network errors are recorded like parse
                    // errors. The client is disposed once the string is returned.
                    return client.DownloadString(Parameter.ConfigUrl);
                }, ConfigLoadStatus.Online);
            }
            finally
            {
                // Runs in finally so that failed attempts are timed too, while their exception
                // still propagates.
                LastOnlineConfigLoadAttemptEndedTimestampUtc = DateTime.UtcNow;
            }
        }

        private static void Load(Func<string> read, ConfigLoadStatus status)
        {
            // The finally block below resets this flag even when reading or parsing throws.
            IsLoadingConfig = true;
            try
            {
                // Text that deserializes to null is treated as a failure instead of producing
                // empty wrappers.
                ConfigData data = JsonConvert.DeserializeObject<ConfigData>(read()) ?? throw new InvalidDataException("The configuration is empty.");
                // Reached only after parsing succeeded, so the four wrappers always share one
                // ConfigData.
                Feature = new FeatureConfig(data);
                Endpoint = new EndpointConfig(data);
                Report = new ReportConfig(data);
                Cryptography = new CryptographyConfig(data);
                Loader.LastConfigLoadMCCError = null;
                ConfigLoadStatus = status;
                ConfigLoadTimestampUtc = DateTime.UtcNow;
                PreviousConfigLoadAttemptFailed = false;
            }
            catch (Exception ex)
            {
                PreviousConfigLoadAttemptFailed = true;
                // The error is recorded with a message naming the source, such as "Online
                // configuration load failed.", and then rethrown unchanged.
                Loader.LastConfigLoadMCCError = MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorMessage, ex, $"{status} configuration load failed.");
                throw;
            }
            finally
            {
                IsLoadingConfig = false;
            }
        }
    }
}
