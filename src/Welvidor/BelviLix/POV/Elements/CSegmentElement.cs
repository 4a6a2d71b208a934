/*
 * Adds the size along the curve, the MEP system type name and the insulation thickness to the
 * segment element base. Curve dimensions come from the wrapped element when it is a
 * CRevCurveElement, and are cached once found. The type name walks from the MEP curve through its
 * system to the system type. Insulation thickness is read from a built-in parameter and honours
 * the shared useInsulation switch.
 */
using System;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CSegmentElement : CSegmentElementBase
    {
        // Dimensions of the MEP element along the curve.
        protected DimensionData   m_curveDims_mm;

        public DimensionData          curveDimensions_mm
        {
            get
            {
                // A null result is not cached, so for elements that are not curve elements every
                // read calls getCurveDimensions_mm again.
                if (m_curveDims_mm == null)
                {
                    m_curveDims_mm = getCurveDimensions_mm();
                }
                return m_curveDims_mm;
            }
        }
        public String                 systemTypeName
        {
            get
            {
                // MEPCurve
                MEPCurve               curv;
                // MEPSystem
                MEPSystem              system;
                // ElementId
                Autodesk.Revit.DB.ElementId        typeId;
                // MEPSystemType
                MEPSystemType          systemType;
                // String
                string                 typeStr;

                curv = null;
                system = null;
                typeId = null;
                systemType = null;
                typeStr = null;
                // Each step of the chain may fail: MEPCurve, then MEPSystem, then type id, then
                // MEPSystemType, then name. Any failure gives an empty string, so the property
                // never returns null.
                curv = element.element as MEPCurve;
                if (curv == null)
                {
                    GC.KeepAlive(this);
                    return String.Empty;
                }
                system = curv.MEPSystem;
                if (system == null)
                {
                    GC.KeepAlive(this);
                    return String.Empty;
                }
                typeId = system.GetTypeId();
                if (typeId == null || typeId == Autodesk.Revit.DB.ElementId.InvalidElementId)
                {
                    GC.KeepAlive(this);
                    return String.Empty;
                }
                systemType = element.OwnerDocument.GetElement(typeId) as MEPSystemType;
                if (systemType == null)
                {
                    GC.KeepAlive(this);
                    return String.Empty;
                }
                typeStr = systemType.Name;
                if (typeStr == null)
                {
                    GC.KeepAlive(this);
                    return String.Empty;
                }
                return typeStr;
            }
        }

        protected virtual double getInsulationThickness_mm()
        {
            if (useInsulation == false)
            {
                return 0.0;
            }
            double    d = 0.0;
            // The parameter is read in millimetres, and a failed read falls back to 0. Example: a
            // stored value of -2 is clamped to 0, and with useInsulation off the parameter is
            // never read.
            if (!element.Parameters.
                tryGetValue(Autodesk.Revit.DB.BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS,
                ref d, UnitTypeId.Millimeters))
            {
                d = 0.0;
            }
            if (d < 0.0)
            {
                d = 0.0;
            }
            GC.KeepAlive(this);
            return d;
        }

        protected DimensionData getCurveDimensions_mm()
        {
            // CRevCurveElement
            CRevCurveElement     curvEl = null;
            curvEl = element as CRevCurveElement;
            if (curvEl == null)
            {
                // Not a curve element.
                return null;
            }
            DimensionData   dd = curvEl.dimensions;
            GC.KeepAlive(this);
            return dd;
        }
    }
}
