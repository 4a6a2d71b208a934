namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Find and replace in the ventilation discipline.
    /// </summary>
    internal static class CRevVentOperations
    {
        /// <summary>
        /// Qpd discipline whose products the ventilation target tree shows.
        /// </summary>
        public const int productTypeFilter = (int)CQpd.disciplineId.HVAC;
    }
}
