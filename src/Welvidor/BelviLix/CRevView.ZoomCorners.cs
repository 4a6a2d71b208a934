using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevView
    {
        /// <summary>
        /// The two opposite corners of the visible area of the UI view; false when there is no view.
        /// </summary>
        public static bool getZoomCorners(UIView uiView, ref XYZ topLeft, ref XYZ bottomRight)
        {
            if (uiView == null)
            {
                return false;
            }
            var corners = uiView.GetZoomCorners();
            if (corners == null || corners.Count < 2)
            {
                return false;
            }
            topLeft = corners[0];
            bottomRight = corners[1];
            return true;
        }
    }
}
