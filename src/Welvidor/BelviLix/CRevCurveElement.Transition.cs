using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        /// <summary>
        /// Joins two connectors through a new transition fitting that takes the parameters of the
        /// first connector's owner. When Revit cannot make the fitting, the connectors are joined
        /// directly and null is returned.
        /// </summary>
        public static CRevProductElement connectWithTransition(CRevConnector conn1, CRevConnector conn2)
        {
            FamilyInstance transition;
            try
            {
                transition = conn1.owner.Document.Create.NewTransitionFitting(conn1.connector, conn2.connector);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                if (conn1.connector.IsValidObject && conn2.connector.IsValidObject)
                {
                    conn1.connector.ConnectTo(conn2.connector);
                }
                return null;
            }
            if (transition == null)
            {
                return null;
            }
            CRevProductElement created = new CRevProductElement(transition);
            created.inheritParameters(new CRevElement(conn1.owner));
            created.updateParameters();
            return created;
        }
    }
}
