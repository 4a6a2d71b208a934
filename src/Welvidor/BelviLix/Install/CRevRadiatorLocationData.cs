/*
 * Holds placement data for one radiator at a window (window width and offset in feet, host
 * reference, location, window normal, radiator direction and level) and orders instances by
 * location.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix.Install
{
    class CRevRadiatorLocationData : IComparable
    {
        public double windowWidth_ft;
        public double windowOffset_ft;

        public Reference hostReference;
        public XYZ location;    // Radiator location

        public XYZ normal;      // Normal to the window
        public XYZ direction;   // Radiator direction
        public Level level;

        /// <summary>
        /// Sorts by ascending X, then by descending Y when the X values differ by under 0.001. For
        /// example, (1, 5) sorts before (1.0005, 2) because dy is 3. Both within tolerance gives 0;
        /// a null object gives -1, and a non-radiator or a missing location gives 0.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            if (obj == null)
                return -1; // this before the object that was compared

            CRevRadiatorLocationData other = obj as CRevRadiatorLocationData;
            if (this.location != null && other != null && other.location != null)
            {
                double dx = this.location.X - other.location.X;
                if (Math.Abs(dx) < 0.001) // Compare y-coordinates
                {
                    double dy = this.location.Y - other.location.Y;
                    if (Math.Abs(dy) < 0.001)
                    {
                        return 0; // Equal xy -> same position by our (low) standards
                    }
                    if (dy > 0) // Sort by decreasing Y
                        return -1;
                    else
                        return 1;
                }
                if (dx < 0)
                    return -1;
                return 1;
            }
            return 0;
        }
    }
}
