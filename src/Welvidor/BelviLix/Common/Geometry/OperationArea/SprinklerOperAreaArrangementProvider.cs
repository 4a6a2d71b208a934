/*
 * Builds a sprinkler's operation area from the coverage area on the instance and the tip code and
 * operating angle on its type. It returns null when there is no coverage area or no tip code.
 * Circles and sectors get a radius that turns the coverage area into a sector of the operating
 * angle. Rectangles use the instance's coverage width and height instead. The area is placed at
 * the instance's location point, turned by the hand and facing directions.
 */
using System;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Geometry;
using Autodesk.Revit.DB;

using UnitTypeId = Autodesk.Revit.DB.UnitTypeId;

namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
    public class SprinklerOperAreaArrangementProvider : IOperationAreaArrangementProvider
    {
        private static SprinklerOperAreaArrangementProvider instance;

        private SprinklerOperAreaArrangementProvider() { }

        public static SprinklerOperAreaArrangementProvider Default => instance ?? (instance = new SprinklerOperAreaArrangementProvider());

        public OperationAreaArrangement FetchArrangement(FamilyInstance fi)
        {
            var opAngleRad = 0.0;
            var tipInfo = string.Empty;
            var cov_area = 0.0;
            var width_f = 0.0;
            var height_f = 0.0;
            var width_mm = 0.0;
            var height_mm = 0.0;

            // The coverage area is read from the instance; a missing parameter or a zero area
            // returns null, so no arrangement is produced.
            if (!CElementParameters.tryGetValue<double>(fi, CSharedParamId.PA_Sprinkler_Inst_CovAreaSI, ref cov_area))
            {
                cov_area = 0.0;
            }

            if (cov_area == 0.0)
            {
                return null;
            }

            if (!CElementParameters.tryGetValue<string>(fi.Symbol, CSharedParamId.PA_Sprinkler_CoverageTipsInfo, ref tipInfo))
            {
                tipInfo = string.Empty;
            }

            if (string.IsNullOrEmpty(tipInfo))
            {
                return null;
            }

            // Tip codes other than R, S and RECT leave the shape Undefined. Such a sprinkler gets
            // a radius computed but no area added, so an empty arrangement is returned.
            var sh = OperationAreaShape.Undefined;

            if (tipInfo == "R")
            {
                sh = OperationAreaShape.Circle;
            }
            else if (tipInfo == "S")
            {
                sh = OperationAreaShape.Sector;
            }
            else if (tipInfo == "RECT")
            {
                sh = OperationAreaShape.Rectangle;
            }

            if (!CElementParameters.tryGetValue<double>(fi.Symbol, CSharedParamId.PA_Sprinkler_OperatingAngle, ref opAngleRad))
            {
                opAngleRad = 0;
            }
            // Circle and Undefined use a full turn, so the sector formula below reduces to a
            // circle, A = πr².
            if (sh == OperationAreaShape.Undefined || sh == OperationAreaShape.Circle)
            {
                opAngleRad = 2 * Math.PI;
            }

            var conf = new OperationAreaArrangement(fi);
            var pt = (fi.Location as LocationPoint)?.Point;

            if (sh != OperationAreaShape.Rectangle)
            {
                // The radius comes from the sector area A = θr²/2, so r = sqrt(2A/θ), taken in
                // internal length units and converted to millimetres. For example, A = π with θ =
                // 2π gives r = 1, which is 304.8 mm.
                var r = Math.Sqrt(2 * cov_area / opAngleRad);
                var u_r = UnitUtils.ConvertFromInternalUnits(r, UnitTypeId.Millimeters);

                if (sh == OperationAreaShape.Sector)
                {
                    var ang = 0.0;
                    var xcross = fi.HandOrientation.CrossProduct(fi.FacingOrientation);
                    var zToCross = XYZ.BasisZ.AngleTo(xcross);
					
                    // When the hand-by-facing cross product points within 90 degrees of +Z, the
                    // sector starts at the plan angle from the Y axis to the facing direction.
                    // Otherwise it ends at the plan angle from the X axis to the hand direction
                    // and starts opAngleRad earlier.
                    if (zToCross < Math.PI * 0.5)
                    {
                        ang = XYZExtensions.ToUV(XYZ.BasisY).AngleTo(XYZExtensions.ToUV(fi.FacingOrientation));
                    }
                    else
                    {
                        var ang2 = XYZExtensions.ToUV(XYZ.BasisX).AngleTo(XYZExtensions.ToUV(fi.HandOrientation));
                        ang = ang2 - opAngleRad;
                    }

                    conf.AddOperationArea(OperationAreaOrientation.CreateForSector(pt.FromInternalUnits(UnitTypeId.Millimeters), u_r, ang, ang + opAngleRad));
                }
                else if (sh == OperationAreaShape.Circle)
                {
                    conf.AddOperationArea(OperationAreaOrientation.CreateForCircle(pt.FromInternalUnits(UnitTypeId.Millimeters), u_r));
                }
            }
            else
            {
                // A missing width or height defaults to 1. Both values are multiplied by 304.8 to
                // convert feet to millimetres, so 10 becomes 3048.
                if (!CElementParameters.tryGetValue<double>(fi, CSharedParamId.PA_Sprinkler_Inst_CoverageWidth, ref width_f))
                {
                    width_f = 1;
                }

                if (!CElementParameters.tryGetValue<double>(fi, CSharedParamId.PA_Sprinkler_Inst_CoverageHeight, ref height_f))
                {
                    height_f = 1;
                }

                width_mm = width_f * 304.8;
                height_mm = height_f * 304.8;

                // The rectangle's rotation is the plan angle from the Y axis to the hand
                // direction, stored as StartAngle.
                var ang = XYZExtensions.ToUV(XYZ.BasisY).AngleTo(XYZExtensions.ToUV(fi.HandOrientation));

                conf.AddOperationArea(OperationAreaOrientation.CreateForRectangle(pt.FromInternalUnits(UnitTypeId.Millimeters), width_mm, height_mm, ang));
            }

            return conf;
        }
    }
}
