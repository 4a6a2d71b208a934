using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;

using Welvidor.RevitAPI.Geometry;
#if REVIT_2019_OR_NEWER
#else
using System.Windows.Forms;
#endif
using View = Autodesk.Revit.DB.View;

namespace Welvidor.BelviLix
{
    public class CRevZoomManager : Welvidor.RevitAPI.Element.ZoomManager
    {
        private static string sm_showElementVmId;
        private CRevIndeterminateProgressBar m_pbar;

        static CRevZoomManager()
        {
            sm_showElementVmId = Guid.NewGuid().ToString();
        }

        protected override BoundingBox GetBoundigBoxOfElements(View view, List<Element> elements)
        {
            BoundingBoxXYZ bb = CRevElementGeometry.boundingBoxOfElements(elements, true);
            if (bb != null)
                return new BoundingBox(bb);

            return BoundingBoxUtils.BoundingBoxOfElements(view, elements);
        }
    }
}
