/*
 * Holds one connector's placement, profile size, connection state, duct system and flow direction
 * as public fields that a single constructor fills.
 */
namespace SelvaLin
{
    public class ConnectorDataByInstanceCS
    {
        public Autodesk.Revit.DB.XYZ Origin;
        public Autodesk.Revit.DB.XYZ HostFaceNormal;
        public Autodesk.Revit.DB.XYZ XDir;

        public Autodesk.Revit.DB.ConnectorProfileType Shape;
        public double Width;
        public double Height;

        public double Radius;
        public bool IsConnected;
        public Autodesk.Revit.DB.Mechanical.DuctSystemType SystemType;

        public Autodesk.Revit.DB.FlowDirectionType FlowDirection;

        /// <summary>
        /// The arguments come in a different order than the fields: the connected flag comes before
        /// the shape, and width, height and radius follow the shape. Every value is stored as
        /// given.
        /// </summary>
        public ConnectorDataByInstanceCS(
            Autodesk.Revit.DB.XYZ originIn,
            Autodesk.Revit.DB.XYZ hostFaceNormalIn,
            Autodesk.Revit.DB.XYZ xDirIn,
            bool isConnectedIn,
            Autodesk.Revit.DB.ConnectorProfileType shapeIn,
            double widthIn,
            double heightIn,
            double radiusIn,
            Autodesk.Revit.DB.Mechanical.DuctSystemType systemTypeIn,
            Autodesk.Revit.DB.FlowDirectionType flowDirection)
        {
            Origin = originIn;
            HostFaceNormal = hostFaceNormalIn;
            XDir = xDirIn;

            IsConnected = isConnectedIn;
            Shape = shapeIn;
            Width = (double)widthIn;
            Height = (double)heightIn;

            Radius = (double)radiusIn;

            SystemType = systemTypeIn;

            FlowDirection = flowDirection;
        }
    };
}
