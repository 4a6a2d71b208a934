using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CGuideArea
    {
        /// <summary>
        /// The guide area an element stands for: a point-placed family instance of a guide family
        /// (family name holding "guide") with a positive Width and Height (mm). Its rows come from
        /// "Rows" (equal heights, at least one) and its order from "Reverse"; the area's axes are
        /// the instance's hand and facing directions. Null when the element is no guide area.
        /// </summary>
        public static CGuideArea createFromElement(CRevElement revElem)
        {
            FamilyInstance instance = revElem?.element as FamilyInstance;
            if (instance == null || instance.Symbol == null
                || instance.Symbol.FamilyName.IndexOf("guide", StringComparison.OrdinalIgnoreCase) < 0)
                return null;
            XYZ origin_mm = getLocationPoint_mm(instance);
            if (origin_mm == null)
                return null;

            double width_mm = 0.0;
            double height_mm = 0.0;
            if (!revElem.Parameters.tryGetValue("Width", out width_mm, UnitTypeId.Millimeters)
                || !revElem.Parameters.tryGetValue("Height", out height_mm, UnitTypeId.Millimeters)
                || width_mm <= 0.0 || height_mm <= 0.0)
                return null;

            int rows;
            if (!revElem.Parameters.tryGetValue("Rows", out rows) || rows < 1)
                rows = 1;
            int reverse;
            if (!revElem.Parameters.tryGetValue("Reverse", out reverse))
                reverse = 0;

            CGuideArea area = new CGuideArea();
            area.m_element = revElem;
            area.m_coordSystem_mm = new CoordinateSystem(origin_mm, instance.HandOrientation, instance.FacingOrientation, XYZ.BasisZ);
            area.m_width_mm = width_mm;
            area.m_height_mm = height_mm;
            area.m_rowHeights_mm = new List<double>();
            for (int i = 0; i < rows; i++)
                area.m_rowHeights_mm.Add(height_mm / rows);
            area.m_reverse = reverse != 0;
            return area;
        }
    }
}
