using Qdraw;

namespace SelvaLin
{
    /// <summary>
    /// Builds the 3D picture model of a generic air handling unit: the unit's box and a box for each
    /// connection that is switched on, in the cell of its side's grid that the dialog chose.
    /// </summary>
    public class GAHUDrawing
    {
        // Connections stand out of the unit by this length (mm, as the unit's sizes).
        private const double ConnectionLength = 100.0;

        private GenericAHUData m_GAHUData;

        public GAHUDrawing(GenericAHUData gahuData)
        {
            m_GAHUData = gahuData;
        }

        public void CreateAHUGmModel(C3dGmodel model)
        {
            model.addBox(0, 0, 0, m_GAHUData.Length, m_GAHUData.Width, m_GAHUData.Height);
            if (m_GAHUData.IfOutdoorAir)
                AddConnection(model, m_GAHUData.OutdoorAirConnection);
            if (m_GAHUData.IfSupplyAir)
                AddConnection(model, m_GAHUData.SupplyAirConnection);
            if (m_GAHUData.IfExtractAir)
                AddConnection(model, m_GAHUData.ExtractAirConnection);
            if (m_GAHUData.IfExhaustAir)
                AddConnection(model, m_GAHUData.ExhaustAirConnection);
        }

        /// <summary>
        /// The side faces have 3 rows of 5 columns, the top and the bottom 5 rows of 3 columns, as in
        /// the dialog; the connection's box is centred on its cell.
        /// </summary>
        private void AddConnection(C3dGmodel model, GenericAHUConnectionData connection)
        {
            double length = m_GAHUData.Length, width = m_GAHUData.Width, height = m_GAHUData.Height;
            double sizeA = connection.IsRectangular ? connection.Width : connection.Diameter;
            double sizeB = connection.IsRectangular ? connection.Height : connection.Diameter;
            int row = System.Math.Max(connection.AHUSideRow, 0), column = System.Math.Max(connection.AHUSideColumn, 0);
            double rowCentre = height - (row + 0.5) * height / 3, columnCentre;
            switch (connection.AHUSide)
            {
                case AHUSideEnum.LeftSide:
                case AHUSideEnum.RightSide:
                    columnCentre = (column + 0.5) * length / 5;
                    double y = connection.AHUSide == AHUSideEnum.LeftSide ? -ConnectionLength : width;
                    model.addBox(columnCentre - sizeA / 2, y, rowCentre - sizeB / 2, columnCentre + sizeA / 2, y + ConnectionLength, rowCentre + sizeB / 2);
                    break;
                case AHUSideEnum.FrontSide:
                case AHUSideEnum.BackSide:
                    columnCentre = (column + 0.5) * width / 5;
                    double x = connection.AHUSide == AHUSideEnum.FrontSide ? -ConnectionLength : length;
                    model.addBox(x, columnCentre - sizeA / 2, rowCentre - sizeB / 2, x + ConnectionLength, columnCentre + sizeA / 2, rowCentre + sizeB / 2);
                    break;
                case AHUSideEnum.Top:
                case AHUSideEnum.Bottom:
                    double rowX = (row + 0.5) * length / 5;
                    columnCentre = (column + 0.5) * width / 3;
                    double z = connection.AHUSide == AHUSideEnum.Bottom ? -ConnectionLength : height;
                    model.addBox(rowX - sizeA / 2, columnCentre - sizeB / 2, z, rowX + sizeA / 2, columnCentre + sizeB / 2, z + ConnectionLength);
                    break;
            }
        }
    }
}
