namespace RenriRix.Enums
{
    /// <summary>
    /// Which application hosts the controller; reports name it in their subject.
    /// </summary>
    public enum MCCType
    {
        Unknown,
        PureController,
        PureControllerTestApp,
        PureControllerMCACA,
        PureControllerMCREV,
        PureControllerMCBRX,
        ConnectForAutoCAD,
        ConnectForRevit,
        ConnectForBricsCAD
    }
}
