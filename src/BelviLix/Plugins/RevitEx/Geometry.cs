using System;

namespace BelviLix.Plugins.RevitEx
{
    /// <summary>
    /// Comparisons of computed lengths and areas, with a small tolerance for rounding.
    /// </summary>
    public static class Geometry
    {
        private const double Tolerance = 1e-9;

        public static bool Greaterthan_Or_Equal(double a, double b)
        {
            return a > b || Math.Abs(a - b) <= Tolerance;
        }

        public static bool LessThan(double a, double b)
        {
            return a < b - Tolerance;
        }
    }
}
