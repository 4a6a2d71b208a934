namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
    /// How a clash report is opened in the BCF manager (see BcfReportOpeningMethod).
    /// </summary>
    public enum ReportOpeningMethod
    {
        clearAndAdd,
        saveAndClearAdd
    }
}
