using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>Air handling unit families made from the flow system's export (their "magiXML" type parameter).</summary>
    public partial class CAhuFamilyCreatorBase
    {
        /// <summary>
        /// The data an AHU family keeps on a connector: its engine connector type (the connector's
        /// description, which the family creator writes), its plan position (mm) and, when the
        /// description is a bare number, that number as the vent air connector type code (else 0).
        /// </summary>
        public static void getConnectorData(Connector connector, ref string qpdElementConnectorType, ref double revitX, ref double revitY, ref int ventaUnknwTypeOnlyConnector)
        {
            qpdElementConnectorType = connector.Description ?? string.Empty;
            revitX = UnitUtils.ConvertFromInternalUnits(connector.Origin.X, UnitTypeId.Millimeters);
            revitY = UnitUtils.ConvertFromInternalUnits(connector.Origin.Y, UnitTypeId.Millimeters);
            if (!int.TryParse(qpdElementConnectorType, out ventaUnknwTypeOnlyConnector))
                ventaUnknwTypeOnlyConnector = 0;
        }
    }
}
