/*
 * Kinds of report; Unknown comes first, so it is the default.
 */
namespace RenriRix.Enums
{
    public enum ReportType
    {
        Unknown,
        Issue,
        Suggestion
    }
}
