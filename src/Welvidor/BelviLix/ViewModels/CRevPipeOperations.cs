namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Find and replace in the piping discipline.
    /// </summary>
    internal static class CRevPipeOperations
    {
        /// <summary>
        /// Qpd discipline whose products the piping target tree shows.
        /// </summary>
        public const int productTypeFilter = (int)CQpd.disciplineId.PLUMBING;
    }
}
