/*
 * Turns the diagram point rows into the pressure drop curve image.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevDiagramVM
    {
        /// <summary>
        /// Draws the points that hold two numbers into pressureDropCurveImage, within the limits.
        /// </summary>
        protected void drawPicture()
        {
            List<PointF> points = new List<PointF>();
            foreach (CRevDiagramPointItemVM point in m_diagramPoints)
            {
                double x, y;
                // A row is skipped unless both texts parse as numbers, for example one with an
                // empty second value.
                if (double.TryParse(point.valueText1, out x) && double.TryParse(point.valueText2, out y))
                {
                    points.Add(new PointF((float)x, (float)y));
                }
            }
            // Sorting by X makes the line drawn between consecutive points run left to right.
            points.Sort((a, b) => a.X.CompareTo(b.X));
            // All four limits are nullable; .Value throws when any of them is unset.
            pressureDropCurveImage = CRevDiagramImage.draw(points, minX.Value, maxX.Value, minY.Value, maxY.Value);
        }
    }
}
