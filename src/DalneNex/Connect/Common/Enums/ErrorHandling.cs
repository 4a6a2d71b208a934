namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// Class defining error codes and naming them - after addin clm library it is possible to move codes to it
    /// </summary>
    public enum ConnectErrorCode
    {
        #region (5000 – 5999) - Fatal Error
        /// <summary>
        /// Codes are grouped by range; the range a code falls in gives its severity and the step it
        /// belongs to.
        /// </summary>
        FatalErrorDefault = 5001,
        #endregion

        #region (5100 – 5199) - Error
        ErrorDefault = 5100,
        #endregion

        #region (5200 - 5299) - Common Error
        ErrorConfigManagerOfflineInitializationFailed = 5210,
        ErrorConfigManagerOnlineInitializationFailed = 5211,
        ErrorRibbonUIUpdateFailed = 5230,
        ErrorPluginUpdaterFailed = 5250,
        #endregion

        #region (5300 – 5399) - Module Error
        /// <summary>
        /// Module codes use 5300 to 5399 and share that range with the UI codes that follow.
        /// </summary>
        ErrorModuleLoadFailed = 5301,
        ErrorModuleInitializationFailed = 5302,
        #endregion

        #region (5300 – 5399) - Module Error (only reserved now, to be used later)
        #region (5310 - 5369) - UI
        /// <summary>
        /// Lies inside the module range, in the 5310 to 5369 UI block.
        /// </summary>
        ErrorModuleUIInitializationFailed = 5312,
        #endregion
        #endregion

        #region (5400 – 5499) - Command Error
        ErrorCommandInitializationFailed = 5400,
        ErrorCommandProductSelectionFailed = 5450,
        #endregion

        #region (5500 – 5599) - Feature Error, None, Pre-Operation
        ErrorFeaturePreOperationFailed = 5500,
        //Message: Pre task operation is not allowed.
        ErrorFeaturePreOperationNotAllowed = 5505,
        //Message: BelviLix No Load Detected
        ErrorBelviLixNotLoaded = 5506,
        //Message: BelviLix API calls failed
        ErrorBelviLixAPICallFailed = 5507,
        //Message: Get BelviLix ProjectDataSet failed
        ErrorGetBelviLixDatasetFailed = 5508,
        //Message: Unable to read RFA properties
        ErrorReadRfaPropertyFailed = 5520,
        //Message: Unable to read IFC/Mc properties!
        ErrorReadMcRfaPropertyFailed = 5521,
        #endregion

        #region (5600 – 5699) - Feature Error, None, Main-Operation
        ErrorFeatureMainOperationFailed = 5600,
        //Message: Main operation is not allowed.
        ErrorFeatureMainOperationNotAllowed = 5605,
        #endregion

        #region (5700 – 5799) - Feature Error, None, Post-Operation
        ErrorFeaturePostOperationFailed = 5700,
        //Message: Post operation is not allowed.
        ErrorFeaturePostOperationNotAllowed = 5705,
        //Message: Insert cancelled.
        ErrorFeatureInsertNotAllowed = 5710,
        //Message: Insert operation failed.
        ErrorFeatureInsertFailed = 5711,
        //Message: Product class not supported
        ErrorFeatureInsertFailedProductClassNotSupported = 5712,
        //Message: The parent loadable in mcc-file search result is null
        ErrorFeatureInsertFailedNotFound = 5713,
        //Message: Insert operation canceled.
        ErrorFeatureInsertFailedOperationAborted = 5714,
        //Message: Unable to edit RFA properties
        ErrorWriteRfaPropertyFailed = 5720,
        //Message: Unable to read IFC/Mc properties!
        ErrorWriteMcRfaPropertyFailed = 5721,
        //Message: Product handles linked with IFC properties are null
        ErrorGettingProductHandlesAfterInsertFailed = 5761,
        #endregion

        #region (6000 – 6999) - Warning
        /// <summary>
        /// Codes from 6000 up are warnings; the feature warnings are split by step into the 6300,
        /// 6400 and 6500 ranges.
        /// </summary>
        WarningDefault = 6000,
        WarningNoInternet = 6111,
        WarningFeatureCancelled = 6220,
        WarningPluginUpdaterCancelled = 6251,

        #region (6300 – 6399) - Feature Warming, Pre-Operation
        //Message: Operation failed
        WarningFeaturePreOperationFailed = 6300,
        //Message: Operation canceled
        WarningFeaturePreOperationAborted = 6310,
        //Message: Insert cancelled.
        WarningFeatureInsertCancelled = 6315,
        //Message: BelviLix Is Not Loaded Into The Project
        WarningBelviLixNotLoaded = 6326,
        //Message: BelviLix API Calls Failed
        WarningBelviLixAPICallFailed = 6327,
        //Message: Get BelviLix ProjectDataSet Failed
        WarningGetBelviLixDatasetFailed = 6328,
        //Message: Set default product units failed
        WarningSetDefaultUnitsFailed = 6330,
        #endregion

        #region (6400 – 6499) - Feature Warming, Main-Operation
        WarningFeatureMainOperationFailed = 6400,
        WarningFeatureMainOperationAborted = 6410,
        #endregion

        #region (6500 – 6599) - Feature Warming, Post-Operation
        WarningFeaturePostOperationFailed = 6500,
        WarningFeaturePostOperationAborted = 6510,
        //Message: Product insert aborted.
        WarningInsertCancelled = 6520,
        #endregion
        #endregion

        #region (7000 – 7999) - Information
        /// <summary>
        /// From 7000 up are information codes; the second digit gives the step, for example 7501
        /// pre, 7601 main, 7701 post.
        /// </summary>
        InfoDefault = 7000,
        //Message: Operation aborted - common settings not loaded | no selection
        InfoPreOperationAborted = 7501,
        //Message: BelviLix is not loaded into the project.
        InfoIsBelviLixLoadedFailed = 7507,
        //Message: BelviLix ProjectDataset successfully retrieved.
        InfoGetBelviLixDatasetSuccessful = 7508,
        InfoMainOperationAborted = 7601,
        InfoPostOperationAborted = 7701,
        #endregion

        #region (8000 – 8999) - Extension Error

        #region (8000 - 8099) - Extension Fatal Errors
        /// <summary>
        /// The 8000 range mirrors the core ranges for extensions; for example 8500, 8600 and 8700
        /// match 5500, 5600 and 5700.
        /// </summary>
        FatalErrorExtensionDefault = 8001,
        #endregion

        #region (8100 - 8199) - Extension Errors
        ErrorExtensionDefault = 8100,
        #endregion

        #region (8200 – 8299) - Extension Common Errors
        ErrorExtensionsLoadFailed = 8200,
        #endregion

        #region (8200 – 8299) - Extension Command Errors
        /// <summary>
        /// Falls in the 8200 to 8299 range, which is shared with the extension common errors.
        /// </summary>
        ErrorExtensionCommandActivationFailed = 8250,
        #endregion

        #region (8300 - 8399) - Extension Files Errors
        #endregion

        #region (8400 - 8499) - Extension Feature Errors
        #endregion

        #region (8500 – 8599) - Extension Feature Errors - Pre Operation
        ErrorExtensionFeaturePreOperationFailed = 8500,
        #endregion

        #region (8600 – 8699) - Extension Feature Errors - Main Operation
        ErrorExtensionFeatureMainOperationFailed = 8600,
        #endregion

        #region (8700 – 8799) - Extension Feature Errors - Post Operation
        ErrorExtensionFeaturePostOperationFailed = 8700,
        #endregion

        #region (8800 – 8899) - Reserved
        #endregion

        #endregion

        #region (9000 – 9999) - Extension Warning
        /// <summary>
        /// This range overlaps the extension information range that begins at 9500.
        /// </summary>
        WarningExtensionDefault = 9000,
        WarningExtensionsLoadFailed = 9200,
        #endregion

        #region (9500 – 9999) - Extension Information
        InfoExtensionDefault = 9500
        #endregion
    }

    /// <summary>
    /// Conenct Error level to determine posibilities for error handling - fatal and critical should
    /// stop all execution
    /// </summary>
    public enum ConnectErrorLevel
    {
        /// <summary>
        /// Higher values mean more severe levels, so levels can be compared numerically.
        /// </summary>
        FATAL = 3,
        //Displays error message and log errorcode + message
        ERROR = 2,
        //Just logs message and error code - warning or information
        WARNING = 1,
        //Just logs message and error code - warning or information
        INFO = 0,
    }
}
