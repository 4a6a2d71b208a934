using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevElementFilterRuleBase
    {
        /// <summary>
        /// Rules judge elements and connectors; a picked reference on an allowed element passes
        /// unless a rule overrides this.
        /// </summary>
        protected virtual bool checkReferenceMatch(Reference refer, XYZ point)
        {
            return true;
        }
    }
}
