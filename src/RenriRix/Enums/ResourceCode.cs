namespace RenriRix.Enums
{
    /// <summary>
    /// The controller's text resources (RenriRix/Texts.resx). A code named Error…, Warning… or Info…
    /// is also a coded message: its first letter and number make its error code, e.g. E0101.
    /// </summary>
    public enum ResourceCode
    {
        ErrorMessage = 100,
        ErrorQpdReferencesMissing = 101,
        ErrorRfaReferencesMissing = 102,
        ErrorMissingProductData = 103,
        ErrorQpdDownloadFailed = 104,
        ErrorQpdDownloadFailedMissingData = 105,
        ErrorQpdDownloadFailedTimeout = 106,
        ErrorQpdDownloadFailedNetworkError = 107,
        ErrorQpdDownloadFailedProxyError = 108,
        ErrorDownloadsExhausted = 109,
        ErrorZipUnzipFailed = 110,
        ErrorFinalizeDataFailed = 111,
        ErrorApplySelectionToolModifications = 112,
        ErrorCreateSizeDatabaseFailed = 113,
        ErrorCreateFamilyDatabaseFailed = 114,
        ErrorMetaDataHandling = 115,
        ErrorGetProductMetaData = 116,
        ErrorMultiDownloadFailed = 117,
        ErrorDefaultEmailAppOpenFailed = 118,
        WarningMessage = 200,
        WarningInsertCancelled = 201,
        InfoMessage = 300,
        InfoAppInOfflineMode = 301,
        InfoMultiInsertCancelled = 302,
        InfoAskCopyInfoToClipboard = 303,
        InfoSendReportManuallyTo = 304,
        FatalErrorMessage = 400,
        ApplicationCancelled = 1000,
        ConfigCurrentlyLoading = 1001,
        FeatureCooldown = 1002,
        FailedToReloadConnectConfig = 1003,
        AddingIndividualFeaturesDisabled = 1004
    }
}
