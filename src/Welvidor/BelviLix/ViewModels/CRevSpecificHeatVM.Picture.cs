using System.Collections.Generic;
using System.Drawing;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevSpecificHeatVM
    {
        /// <summary>
        /// Draws the specific heat line between the low and high temperature rows into
        /// bitmapSource; no image while a value is not a number.
        /// </summary>
        private void drawPicture(string minTemperature, string maxTemperature, string minTemperatureValue, string maxTemperatureValue)
        {
            double t1, t2, c1, c2;
            if (!double.TryParse(minTemperature, out t1) || !double.TryParse(maxTemperature, out t2)
                || !double.TryParse(minTemperatureValue, out c1) || !double.TryParse(maxTemperatureValue, out c2))
            {
                bitmapSource = null;
                return;
            }
            List<PointF> points = new List<PointF> { new PointF((float)t1, (float)c1), new PointF((float)t2, (float)c2) };
            bitmapSource = CRevDiagramImage.draw(points, System.Math.Min(t1, t2), System.Math.Max(t1, t2), 0, System.Math.Max(c1, c2));
        }
    }
}
