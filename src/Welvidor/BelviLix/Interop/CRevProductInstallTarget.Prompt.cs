using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop
{
    public partial class CRevProductInstallTarget
    {
        /// <summary>
        /// Asks the user for the host through the filter. A smart pick also records the picked
        /// point and, on a curve host, that point projected onto the curve; a plain pick records
        /// the element only. A cancelled pick leaves the target empty.
        /// </summary>
        private void promptForTarget(CRevElementFilter ef, bool smartPick, string promptTxt)
        {
            using (CRevSelection selection = new CRevSelection(m_uiDocument, promptTxt))
            {
                // The caller's filter is combined into the selection's own, which the selection
                // disposes; the caller keeps its filter.
                if (ef != null)
                    selection.filter.combineFilter(ef);
                Element picked;
                if (smartPick)
                {
                    XYZ pt = null;
                    Reference reference = null;
                    picked = selection.selectElementSmart(ref pt, ref reference);
                    m_targetPt = pt;
                    m_targetReference = reference;
                }
                else
                {
                    picked = selection.selectElement(false, promptTxt);
                }
                if (picked == null)
                    return;
                m_targetElement = CRevElementFactory.instance.createDetailedElement(picked);
                if (m_targetPt != null && picked.Location is LocationCurve locCurve && locCurve.Curve != null)
                    m_projectedPt = locCurve.Curve.Project(m_targetPt)?.XYZPoint;
            }
        }
    }
}
