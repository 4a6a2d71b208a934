using System.Collections.Generic;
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
        /// <summary>
        /// Reads the curve types of the categories, the system types (readSystemTypes of the
        /// kind of curve) and the document's open user worksets.
        /// </summary>
        public CRevCurveDialogData(List<BuiltInCategory> categories, Document document)
        {
            this.document = document;
            m_curveTypes = new List<CRevCurveType>();
            m_systemTypes = new List<MEPSystemType>();
            m_worksets = new List<Workset>();
            readCurveTypes(categories);
            readSystemTypes();
            if (document.IsWorkshared)
            {
                WorksetId activeWorksetId = null;
                CRevDocument.get(document).getOpenUserWorksets(ref m_worksets, ref activeWorksetId);
            }
        }
    }
}
