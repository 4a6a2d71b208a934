namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base class for all demands supporting silent mode.
    /// </summary>
    public abstract class CRevSilentModeDemand : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand
    {
        public virtual bool useSilentMode { get; set; }

        /// <summary>
        /// Check if demand is fulfilled.
        /// </summary>
        /// <param name="doc">Revit document context.</param>
        /// <returns>
        /// If null, all is fine. 
        /// If not null, there was a problem.
        /// </returns>
        public abstract CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc);
    }
}
