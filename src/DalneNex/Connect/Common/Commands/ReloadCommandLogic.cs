/*
 * Handles a reload request for the connect configuration. A request is refused while a load is
 * running, just after a fresh successful load, or within a cooldown after the last accepted
 * request; otherwise the ribbon is refreshed and the configuration is reloaded in the background.
 * The host wires in the actions through static delegates, and all state is static and shared.
 */
using DalneNex.Connect.Common.Enums;
using RenriRix;
using RenriRix.Enums;
using RenriRix.Handlers;
using System;
using System.Threading.Tasks;

namespace DalneNex.Connect.Common.Commands
{
    public class ReloadCommandLogic
    {
        private static int configLoadDelayInSeconds = 5;
        private static int reloadFeatureCooldownLengthInSeconds = 10;
        private static bool isLoading;
        /// <summary>
        /// Starts as DateTime.MinValue, so the first request always passes the cooldown.
        /// </summary>
        private static DateTime reloadRequestedTimestampUtc;

        public delegate bool IsReloadButtonEnabledAndVisible();
        public static IsReloadButtonEnabledAndVisible IsReloadEnabledAndVisible { get; set; }

        public delegate void ToggleRibbonReloadButton(bool enabledAndVisible);
        public static ToggleRibbonReloadButton ToggleReloadButton { get; set; }

        public delegate void ReloadRibbonAfterConfigChange();
        public static ReloadRibbonAfterConfigChange ReloadRibbonAfterChange { get; set; }

        public delegate void ReloadConnectConfig();
        public static ReloadConnectConfig ReloadConfig { get; set; }

        public static bool ReloadRequestedCommand()
        {
            // Without network or DNS nothing happens; every path returns true.
            if (ConfigManager.IsNetworkAndDnsServerWorking(true, false))
            {
                DateTime minimalInitialisationTimeUtc = DateTime.UtcNow - TimeSpan.FromSeconds(configLoadDelayInSeconds);
                // && binds tighter than ||, so this rejects a running load, or a last attempt that
                // did not fail and whose two timestamps fall within 5 seconds; e.g. one that ended
                // 3 s ago blocks, 6 s ago does not.
                if (isLoading ||
                    ConfigManager.IsLoadingConfig ||
                    !ConfigManager.PreviousConfigLoadAttemptFailed
                    && ConfigManager.ConfigLoadTimestampUtc > minimalInitialisationTimeUtc
                    && ConfigManager.LastOnlineConfigLoadAttemptEndedTimestampUtc > minimalInitialisationTimeUtc)
                {
                    ErrorUtils.ShowInfoMessage(ResourceHandler.GetTextResourceUI(ResourceCode.ConfigCurrentlyLoading));
                    return true;
                }
                else if (reloadRequestedTimestampUtc +
                        TimeSpan.FromSeconds(reloadFeatureCooldownLengthInSeconds) > DateTime.UtcNow)
                {
                    // E.g. a request accepted at t and another at t+7 s: t+10 > t+7, so it is
                    // refused.
                    ErrorUtils.ShowInfoMessage(
                        ResourceHandler.GetTextResourceUI(ResourceCode.FeatureCooldown, reloadFeatureCooldownLengthInSeconds));
                    return true;
                }

                // HandleConfigLoading invokes both delegates unchecked, so both must be set.
                if (ReloadRibbonAfterChange == null || ReloadConfig == null)
                {
                    string message = string.Format("{0} {1}",
                            ResourceHandler.GetTextResourceUI(ResourceCode.FailedToReloadConnectConfig),
                            ResourceHandler.GetTextResourceUI(ResourceCode.AddingIndividualFeaturesDisabled));

                    ErrorUtils.ShowErrorMessage(message);
                    return true;
                }

                HandleConfigLoading();
            }

            return true;
        }

        private static void HandleConfigLoading()
        {
            // Set first so that requests made during the reload are refused above.
            isLoading = true;
            reloadRequestedTimestampUtc = DateTime.UtcNow;
            ReloadRibbonAfterChange.Invoke();

            // ContinueWith runs whether the reload completes or throws, so isLoading is cleared
            // either way.
            Task.Run(() => ReloadConfig.Invoke())
                .ContinueWith(_ =>
                {
                    isLoading = false;
                    ReportHandler.IfUsingOfflineConfigInformUser();
                });
        }
    }
}
