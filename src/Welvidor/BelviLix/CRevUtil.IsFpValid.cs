using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// True for a vector of finite coordinates and non-zero length, one that can be
        /// normalised.
        /// </summary>
        public static bool isFpValid(XYZ vector)
        {
            return vector != null && isFinite(vector.X) && isFinite(vector.Y) && isFinite(vector.Z) && !vector.IsZeroLength();
        }

        private static bool isFinite(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
