using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// Turns the element about its location so that its first connector faces against the first
        /// target connector and, by a turn about that connector's axis, its second connector faces
        /// against the second target connector. The element is not moved.
        /// </summary>
        public bool rotate(CRevConnector deviceConnector1, CRevConnector targetConnector1, CRevConnector deviceConnector2, CRevConnector targetConnector2)
        {
            if (!rotate(deviceConnector1, targetConnector1.direction.Negate()))
            {
                return false;
            }

            // The connectors' directions follow the turn only after the document regenerates.
            OwnerDocument.Regenerate();

            XYZ axisDir = deviceConnector1.direction;
            double ang = deviceConnector2.direction.AngleOnPlaneTo(targetConnector2.direction.Negate(), axisDir);
            if (ang != 0)
            {
                try
                {
                    ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, Line.CreateUnbound(locationPoint, axisDir), ang);
                }
                catch (Autodesk.Revit.Exceptions.ApplicationException e)
                {
                    OwnerDocument.Application.WriteJournalComment("BelviLix exception:\n" + e.GetType().Namespace + "::" + e.GetType().Name + "\n\r" + e.Message, true);
                    return false;
                }
            }

            return true;
        }
    }
}
