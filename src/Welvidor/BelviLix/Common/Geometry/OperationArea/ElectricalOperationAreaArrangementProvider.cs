/*
 * Builds the operation areas of an electrical fixture from its parameters. The parameters are read
 * from the family type with a _Tp suffix, or from the instance itself when its byInstance value is
 * positive. A shape code selects a circle, a sector or a diamond. Each of the three radius
 * parameters that holds a positive length adds one area at the fixture's location point. Any other
 * shape code adds none, so the returned arrangement is then empty.
 */
using System.Collections.Generic;

using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Geometry;

using Autodesk.Revit.DB;

using UnitTypeId = Autodesk.Revit.DB.UnitTypeId;

namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
    public class ElectricalOperationAreaArrangementProvider : IOperationAreaArrangementProvider
    {
        private static ElectricalOperationAreaArrangementProvider instance;

        private ElectricalOperationAreaArrangementProvider() { }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static ElectricalOperationAreaArrangementProvider Default => instance ?? (instance = new ElectricalOperationAreaArrangementProvider());

        public OperationAreaArrangement FetchArrangement(FamilyInstance fi)
        {
            // the destination for parameters
            var destObj = (Autodesk.Revit.DB.Element)fi.Symbol;
            var pSuffix = "_Tp";

            // if parameters defined by instance
            int instance = 0;
            // A positive byInstance value switches the source to the instance and drops the
            // suffix, so Op_area_r1 is read instead of Op_area_r1_Tp.
            if (CElementParameters.tryGetValue<int>(fi, "byInstance", ref instance) 
                && instance > 0)
            {
                destObj = fi;
                pSuffix = string.Empty;
            }

            var parameters = new CElementParameters(destObj);

            var oprType = 0;     // 0 - no op areas, 1 = circle, 2 = sector, 3 = diamond
            parameters.tryGetValue("1Circ_2Sect_3Diam" + pSuffix, ref oprType);

            // these are valid with all types
            var dir = 0.0;
            parameters.tryGetValue("Op_area_dir" + pSuffix, ref dir, UnitTypeId.Radians);

            // these are valid ony with sectors
            var operAngle = 0.0;

            if (oprType == 2)
            {
                parameters.tryGetValue("Op_area_ang" + pSuffix, ref operAngle, UnitTypeId.Radians);
            }

            var pt = (fi.Location as LocationPoint)?.Point;

            var conf = new OperationAreaArrangement(fi);
            var pNames = new List<string>() { "Op_area_r1" + pSuffix, "Op_area_r2" + pSuffix, "Op_area_r3" + pSuffix };

            pNames.ForEach( pName =>
            {
                var l = 0.0;
                parameters.tryGetValue(pName, ref l, UnitTypeId.Millimeters);

                // Radii that are missing or not above 1e-06 mm are skipped; the return only leaves
                // the lambda for this parameter name.
                if (l <= 1e-06)
                {
                    return;
                }

                if (oprType == 1) // circle
                {
                    conf.AddOperationArea(OperationAreaOrientation.CreateForCircle(pt.FromInternalUnits(UnitTypeId.Millimeters), l));
                }
                else if (oprType == 2) // sector
                {
                    // The sector's start angle is the plan angle from the Y axis to the facing
                    // direction, plus dir, minus half the opening. For example, facing along Y
                    // with dir 0 and a 90-degree opening spans -45 to 45 degrees.
                    var ang = XYZExtensions.ToUV(XYZ.BasisY).AngleTo(XYZExtensions.ToUV(fi.FacingOrientation));
                    ang += dir - operAngle / 2;

                    conf.AddOperationArea(OperationAreaOrientation.CreateForSector(pt.FromInternalUnits(UnitTypeId.Millimeters), l, ang, ang + operAngle));
                }
                else if (oprType == 3) // diamond
                {
                    conf.AddOperationArea(OperationAreaOrientation.CreateForDiamond(pt.FromInternalUnits(UnitTypeId.Millimeters), l, dir));
                }
            });

            return conf;
        }
    }
}
