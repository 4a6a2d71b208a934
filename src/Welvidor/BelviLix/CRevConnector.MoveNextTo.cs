using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>
        /// Moves the connector as near to the target as it gets along its own axis: onto the
        /// target's projection on the connector's line, so that a curve end stays in line.
        /// </summary>
        public void moveNextTo(XYZ targetpos)
        {
            XYZ origin = connector.Origin;
            XYZ axis = direction.Normalize();
            moveTo(origin + axis * (targetpos - origin).DotProduct(axis));
        }
    }
}
