/*
 * Lets the user repeatedly pick round duct fittings and swaps the two end connectors of each one
 * picked. A selection object is built with category, fitting part type, round shape and connector
 * count rules, and then used in a loop. Each pick is handled in its own committed transaction. The
 * loop ends, returning true, when the selection returns no element. The point clicked sets the
 * order: the connector nearer to it is passed first to the swap call.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Features.Common
{
    public class SwapConnectors : FeatureImplementationBase
    {
        #region Constructors

        public SwapConnectors(UIApplication uiApp)
            : base(uiApp)
        {
        }

        #endregion


        #region Methods

        public override bool Do()
        {
            // The rules added below narrow what the selection accepts: the duct fitting category,
            // the Transition and Offset part types, round profiles, and the connector count rule
            // built with 2 and a mismatch state.
            CRevSelection rs = new CRevSelection(UiDocument);
            CRevCategoryFilterRule categoryRule = new CRevCategoryFilterRule();
            categoryRule.addCondition(BuiltInCategory.OST_DuctFitting);
            rs.filter.addRule(categoryRule);
            CRevFittingTypeFilterRule fittingRule = new CRevFittingTypeFilterRule();
            fittingRule.addCondition((int)PartType.Transition);
            fittingRule.addCondition((int)PartType.Transition); //reduction (a Revit reducer is a Transition part)
            fittingRule.addCondition((int)PartType.Offset); //Offset
            rs.filter.addRule(fittingRule);
            CRevElementShapeFilterRule filterRound = new CRevElementShapeFilterRule(ConnectorProfileType.Round);
            filterRound.matchExactly = true;
            rs.filter.addRule(filterRound);
            CRevConnectorCountFilterRule filterCount = new CRevConnectorCountFilterRule(2, CRevConnectionState.Mismatch);
            filterCount.matchExactly = true;
            rs.filter.addRule(filterCount);
            rs.statusBarTip = CRevString.localStr(71410, "Select fitting which connectors you want to swap. Only two connector fittings are allowed to select.");
            // Each pass handles one pick. Because every swap is committed on its own, swaps made
            // earlier stay in the model if a later pass throws.
            while (true)
            {
                Element elem = null;
                XYZ pt = null;
                Reference refPoint = null;
                elem = rs.selectElementSmart(ref pt, ref refPoint);
                // A null element ends the command with true, even when nothing was swapped.
                if (elem == null)
                    return true;

                using (Transaction trans = new Transaction(Document))
                {
                    trans.Start(CRevString.localStr(71412, "Swap connectors"));
                    CRevElement el = new CRevElement(elem);
                    // Connectors 0 and 1 are read directly; the count rule on the selection is
                    // what limits picks to fittings with two connectors.
                    CRevConnector conn1 = el.endConnectors.connectorAt(0);
                    CRevConnector conn2 = el.endConnectors.connectorAt(1);
                    double dist1 = refPoint.GlobalPoint.DistanceTo(conn1.connector.Origin);
                    double dist2 = refPoint.GlobalPoint.DistanceTo(conn2.connector.Origin);
                    // The nearer connector always ends up in conn1. For example, a click 0.8 from
                    // conn1 and 0.2 from conn2 swaps them. Equal distances keep the original
                    // order.
                    if (dist1 > dist2)
                    {
                        CRevConnector tmp_conn = conn1;
                        conn1 = conn2;
                        conn2 = tmp_conn;
                    }
                    CRevProductElement.swapConnectors(conn1, conn2);
                    trans.Commit();
                }
            }
        }
        #endregion
    }
}
