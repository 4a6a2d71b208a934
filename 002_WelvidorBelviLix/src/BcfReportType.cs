namespace Welvidor.BelviLix
{
    /// <summary>
    /// The source of a BCF report opened in the BCF manager.
    /// </summary>
    public enum BcfReportType
    {
        clash,
        commonExternal
    }
}
