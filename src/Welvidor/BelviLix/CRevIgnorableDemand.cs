namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base class for demands that are ignorable.
    /// </summary>
    /// <remarks>
    /// The idea is that if user does not want to observe this kind dialog, 
    /// it is simply supressed and the flow is accepted to be as it is, even 
    /// if the demand is not fullfilled. 
    /// </remarks>
    public abstract class CRevIgnorableDemand : CRevSilentModeDemand
    {
        public virtual bool canBeIgnored { get; set; }

        public abstract override CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc);
    }
}
