using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.Common.Geometry
{
    /// <summary>
    /// Works out the outer surface of a part from its dimensions (given in the length unit passed
    /// to the constructor): the mantle of the main run and of each branch, plus each closed end.
    /// </summary>
    public class PartDimensionCalculator
    {
        private readonly ForgeTypeId m_lengthUnit;

        public PartDimensionCalculator(ForgeTypeId lengthUnit)
        {
            m_lengthUnit = lengthUnit;
        }

        public double CalculateSurfaceOf(IPartDimensions part, ForgeTypeId areaUnit)
        {
            double surface = Mantle(part.MainDimension);
            for (short i = 0; i < part.BranchCount; ++i)
                surface += Mantle(part.BranchDimension(i));
            for (short i = 0; i < part.ClosedEndCount; ++i)
                surface += part.EndDimension(i)?.Area() ?? 0.0;
            // Length unit squared to internal (square feet), then to the unit asked for.
            double feet = UnitUtils.ConvertToInternalUnits(1.0, m_lengthUnit);
            return UnitUtils.ConvertFromInternalUnits(surface * feet * feet, areaUnit);
        }

        private static double Mantle(DimensionExtent extent)
        {
            DimensionData d = extent?.Dimensions;
            if (d == null)
                return 0.0;
            double perimeter = d.IsRound() ? Math.PI * d.Diameter : 2.0 * (d.Width + d.Height);
            return perimeter * extent.Length;
        }
    }
}
