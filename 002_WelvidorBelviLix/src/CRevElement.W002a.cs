using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>The Revit connectors of the element (curve, family instance or fabrication part), null when it has none.</summary>
        protected ConnectorSet apiConnectorSet()
        {
            Element e = element;
            ConnectorManager manager = e is MEPCurve curve ? curve.ConnectorManager
                : e is FamilyInstance instance ? instance.MEPModel?.ConnectorManager
                : (e as FabricationPart)?.ConnectorManager;
            return manager?.Connectors;
        }

        /// <summary>How instances of the family are hosted, from the family's hosting parameter.</summary>
        public static FamilyHostingBehavior familyHostingBehaviour(Family family)
        {
            Parameter parameter = family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
            return parameter != null && parameter.HasValue ? (FamilyHostingBehavior)parameter.AsInteger() : FamilyHostingBehavior.NotHosted;
        }
    }
}
