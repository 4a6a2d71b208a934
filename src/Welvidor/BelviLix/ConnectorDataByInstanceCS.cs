using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A connector of a placed part: its position, face normal and reference direction in the
    /// part's family coordinates, with the project connector it was read from.
    /// </summary>
    public class ConnectorDataByInstanceCS
    {
        public ConnectorDataByInstanceCS(XYZ position, XYZ normal, XYZ direction, Connector projectConnector)
        {
            Position = position;
            Normal = normal;
            Direction = direction;
            ProjectConnector = projectConnector;
        }

        public XYZ Position { get; }

        public XYZ Normal { get; }

        public XYZ Direction { get; }

        public Connector ProjectConnector { get; }
    }
}
