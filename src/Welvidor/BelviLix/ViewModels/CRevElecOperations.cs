namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Find and replace in the electrical discipline.
    /// </summary>
    internal static class CRevElecOperations
    {
        /// <summary>
        /// Qpd discipline whose products the electrical target tree shows.
        /// </summary>
        public const int productTypeFilter = (int)CQpd.disciplineId.ELECTRICAL;
    }
}
