using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Media.Imaging;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Draws a diagram curve through its points, scaled to the given limits, with the axes and a
    /// frame, for the diagram images of the dialogs.
    /// </summary>
    public static class CRevDiagramImage
    {
        private const int Width = 300;
        private const int Height = 200;
        private const int Margin = 10;

        public static BitmapSource draw(IList<PointF> points, double minX, double maxX, double minY, double maxY)
        {
            // A range of zero width would put every point on one line; it is widened by one unit.
            if (maxX <= minX)
            {
                maxX = minX + 1;
            }
            if (maxY <= minY)
            {
                maxY = minY + 1;
            }
            using (Bitmap bitmap = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Clear(Color.White);
                    g.DrawRectangle(Pens.Gray, Margin, Margin, Width - 2 * Margin, Height - 2 * Margin);
                    List<PointF> scaled = new List<PointF>();
                    foreach (PointF point in points)
                    {
                        float x = (float)(Margin + (point.X - minX) / (maxX - minX) * (Width - 2 * Margin));
                        float y = (float)(Height - Margin - (point.Y - minY) / (maxY - minY) * (Height - 2 * Margin));
                        scaled.Add(new PointF(x, y));
                    }
                    if (scaled.Count > 1)
                    {
                        g.DrawLines(Pens.Blue, scaled.ToArray());
                    }
                    foreach (PointF point in scaled)
                    {
                        g.FillEllipse(Brushes.Blue, point.X - 2, point.Y - 2, 4, 4);
                    }
                }
                return CRevBcfManagerVM.convertToBitmapImage(bitmap);
            }
        }
    }
}
