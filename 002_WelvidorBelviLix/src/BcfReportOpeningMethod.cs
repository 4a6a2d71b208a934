namespace Welvidor.BelviLix
{
    /// <summary>
    /// How the BCF manager opens a new report: clear the topics, or save them first.
    /// </summary>
    public enum BcfReportOpeningMethod
    {
        clearAndAdd,
        saveAndClearAdd
    }
}
