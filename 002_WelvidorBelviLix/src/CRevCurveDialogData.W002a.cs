using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveDialogData
    {
        /// <summary>The reference curve's offset from its level in millimetres (the value new curves get as RBS_OFFSET_PARAM), 0 when it has none.</summary>
        protected double referenceCurveOffset_mm(CRevCurveElement referenceCurve)
        {
            double offset = 0.0;
            if (!referenceCurve.Parameters.tryGetValue(BuiltInParameter.RBS_OFFSET_PARAM, out offset, UnitTypeId.Millimeters))
                offset = 0.0;
            return offset;
        }
    }
}
