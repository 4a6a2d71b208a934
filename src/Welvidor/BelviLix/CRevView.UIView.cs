using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevView
    {
        /// <summary>
        /// The open UI view of this view in the UI document, or null when the view is not open.
        /// </summary>
        public UIView uiView(UIDocument uiDoc)
        {
            if (m_uiView == null)
            {
                foreach (UIView openView in uiDoc.GetOpenUIViews())
                {
                    if (openView.ViewId == m_view.Id)
                    {
                        m_uiView = openView;
                        break;
                    }
                }
            }
            return m_uiView;
        }

        /// <summary>
        /// Throws when the active view has no model graphics to pick from.
        /// </summary>
        public static void checkValidView(UIDocument uiDoc)
        {
            if (!isValidView(uiDoc))
            {
                throw new InvalidOperationException("The active view is not a valid view for selection");
            }
        }

        /// <summary>
        /// The model point under a screen point (a boxed System.Drawing.Point), the inverse of
        /// toPhysicalCoordinatesInAllViews: the window maps onto the visible area between the zoom
        /// corners.
        /// </summary>
        public XYZ toModelCoordinatesInAllViews(UIDocument uiDoc, ValueType screenPt)
        {
            System.Drawing.Point point = (System.Drawing.Point)screenPt;
            UIView view = uiView(uiDoc);
            if (view == null)
            {
                throw new InvalidOperationException("Couldn't find UIView from given UIDocument");
            }
            IList<XYZ> zoomCorners = view.GetZoomCorners();
            XYZ zoomCorner0 = zoomCorners[0];
            double diagonal = zoomCorners[1].Subtract(zoomCorner0).GetLength();
            View curView = uiDoc.Document.ActiveView;
            Autodesk.Revit.DB.Rectangle bounds = view.GetWindowRectangle();
            double scale = Math.Atan((1.0 * Math.Abs(bounds.Top - bounds.Bottom)) / Math.Abs(bounds.Right - bounds.Left));
            double hrz = Math.Abs(diagonal * Math.Cos(scale));
            double vrt = Math.Abs(diagonal * Math.Sin(scale));
            double hrzld = (double)(point.X - bounds.Left) / (bounds.Right - bounds.Left);
            double vrtld = (double)(point.Y - bounds.Bottom) / (bounds.Top - bounds.Bottom);
            XYZ result = zoomCorner0 + curView.RightDirection * (hrzld * hrz) + curView.UpDirection * (vrtld * vrt);
            GC.KeepAlive(this);
            return result;
        }
    }
}
