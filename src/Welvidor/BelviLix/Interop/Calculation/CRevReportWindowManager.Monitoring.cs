using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    internal partial class CRevReportWindowManager
    {
        /// <summary>
        /// Follows the engine's report window until it is closed: each part it points at is
        /// highlighted in the active view (the project changing around it) and remembered as the
        /// last highlighted element. True when the window showed any part.
        /// </summary>
        public bool startReportWindowMonitoring(CRevPartWorkNew partWork)
        {
            bool shown = false;
            for (long refId = mrvModule.rpw_next_highlight(); refId >= 0; refId = mrvModule.rpw_next_highlight())
            {
                View view = m_viewtoChange ?? m_uiApp.ActiveUIDocument?.ActiveView;
                CRevDetailedElement elem = view == null ? null : fetchElement(view.Document, refId);
                if (elem == null)
                    continue;
                projectChanging?.Invoke(this, view.Document);
                revertActiveHighlight();
                applyElementHighlight(view, new List<Element> { elem.ApiElement });
                m_lastHighlightedElementIds = new List<ElementId> { elem.ApiElement.Id };
                projectChanged?.Invoke(this, System.EventArgs.Empty);
                shown = true;
            }
            revertActiveHighlight();
            return shown;
        }
    }
}
