/*
 * Wraps one Revit View and answers questions about it: whether it is active, where a model point
 * lands in screen pixels, how far a point lies from the view's planes in millimetres, and what the
 * window looks like as a bitmap. The offset methods for plan views get their elevations from
 * viewRangeElevation_mm, so all three depend on the view being a ViewPlan in those branches.
 * Static helpers work on any View: validity checks, rotation transforms built from the up
 * direction, temporary isolation and work plane setup. The helpers that modify the model wrap
 * their change in an optional or internal transaction and dispose it in a finally block.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using System.IO;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Revit view.
    /// </summary>
    public partial class CRevView : IDisposable
    {
        /// <summary>
        /// The wrapped view that every instance member reads; each constructor sets it once.
        /// </summary>
        Autodesk.Revit.DB.View m_view;
        Autodesk.Revit.UI.UIView m_uiView;
        
        /// <summary>
        /// Create instance of CRevView.
        /// </summary>
        /// <param name="doc">Document.</param>
        /// <param name="viewId">View.</param>
        public CRevView(Document doc, ElementId viewId)
        {
            Element revElem = null;
            // The id is looked up in the given document; a missing element raises
            // InvalidOperationException, and an element that is not a View fails at the cast
            // below.
            revElem = doc.GetElement(viewId);
            if (revElem == null)
            {
                throw new InvalidOperationException("View ("+Welvidor.RevitAPI.Element.ElemId.GetValue(viewId)+") not found under the document");
            }

            m_view = (Autodesk.Revit.DB.View)revElem;
        }
        
        public CRevView(Autodesk.Revit.DB.View view)
        {
            // The view is stored as given, with no null or validity check.
            m_view = view;
        }
        
        /// <summary>
        /// Check if view is the active view.
        /// </summary>
        public bool isActiveView
        {
            get
            {
                try
                {
		            // Compares element ids, so a different wrapper around the same view still
		            // counts as active; with no active view the result is false.
		            View result = m_view.Document.ActiveView;
		            return result != null && result.Id == m_view.Id;
                }
                finally
                {
                    // The try/finally keeps this instance reachable until the comparison above has
                    // finished.
                    GC.KeepAlive(this);
                }
            }
        }

        public void activateView(Autodesk.Revit.UI.UIDocument uiDoc)
        {
            uiDoc.ActiveView = m_view;
            GC.KeepAlive(this);
        }

        public System.Drawing.Point toPhysicalCoordinatesInAllViews(Autodesk.Revit.UI.UIDocument uiDoc, XYZ modelPt)
        {
            if (uiDoc == null)
            {
                throw new ArgumentNullException("uiDoc");
            }
            
            if (modelPt == null)
            {
                throw new ArgumentNullException("modelPt");
            }
            
            UIView uiView = null;
            // The UIView for the wrapped view is looked up in the given UIDocument; without one no
            // window rectangle exists to map onto.
            uiView = this.uiView(uiDoc);
            
            if (uiView == null)
            {
                throw new InvalidOperationException("Couldn't find UIView from given UIDocument");
            }

            double scale = 0;
            
            // The two zoom corners span the visible model area, and their distance is the
            // model-space diagonal of the window.
            IList<XYZ> zoomCorners = uiView.GetZoomCorners();
            XYZ zoomCorner0 = zoomCorners[0];
            XYZ zoomCorner1 = zoomCorners[1];
            XYZ mid = zoomCorner1.Subtract(zoomCorner0);
            double diagonal = mid.GetLength();
            // The up and right axes come from the document's active view, not from the wrapped
            // view, so the two should be the same view.
            View curView = uiDoc.Document.ActiveView;
            XYZ upDirection = curView.UpDirection;
            XYZ rightDirection = curView.RightDirection;
            XYZ pointDirection = modelPt.Subtract(zoomCorner0);
            
            // Absolute values measure the point's distance from corner 0 along each axis,
            // whichever side of that corner it lies on.
            double heightDirection = Math.Abs(upDirection.DotProduct(pointDirection));
            double widthDirection = Math.Abs(rightDirection.DotProduct(pointDirection));

            Autodesk.Revit.DB.Rectangle mainWindowBounds = uiView.GetWindowRectangle();
            // The angle of the window's pixel diagonal, atan(height / width); combined with the
            // model diagonal it gives the model width and height of the visible area.
            scale = Math.Atan((1.0 * Math.Abs(mainWindowBounds.Top - mainWindowBounds.Bottom)) / Math.Abs((mainWindowBounds.Right - mainWindowBounds.Left)));
            
            // For a 1000 by 500 pixel window the angle is about 0.4636 rad, so a 22.36 model
            // diagonal splits into a width of 20 and a height of 10.
            double hrz = Math.Abs(diagonal * Math.Cos(scale));
            double vrt = Math.Abs(diagonal * Math.Sin(scale));

            double hrzld = 0;
            double vrtld = 0;

            // Fractions of the visible extent: a point 5 right and 2.5 up from corner 0 in that
            // example gives 0.25 for both.
            hrzld = widthDirection / hrz;
            vrtld = heightDirection / vrt;

            int xResult = 0;
            int yResult = 0;

            // Each fraction is scaled onto the window rectangle: with 0.25 the x pixel is Left +
            // 250, and y moves a quarter of the way from Bottom towards Top.
            yResult = (int)(mainWindowBounds.Bottom + ((mainWindowBounds.Top - mainWindowBounds.Bottom) * vrtld));
            xResult = (int)(mainWindowBounds.Left + ((mainWindowBounds.Right - mainWindowBounds.Left) * hrzld));
            
            System.Drawing.Point result = new System.Drawing.Point(xResult, yResult);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns a float value representing the vertical offset of given coordinate point from view's plane.
        /// NOTE! This version only works for Section and plan views. No 3D view support.
        /// </summary>
        /// <param name="point">Point of interest.</param>
        /// <returns></returns>
        public double bottomOffset_mm(XYZ point)
        {
            // Any other view type raises InvalidOperationException before any geometry is read.
            if (m_view.ViewType != ViewType.Section && m_view.ViewType != ViewType.FloorPlan && m_view.ViewType != ViewType.CeilingPlan)
            {
                throw new InvalidOperationException("Only section, floor plan and ceiling plan view is supported");
            }
            
            double result = 0;
            
            if (m_view.ViewType == ViewType.Section)
            {
                double verticalOffset;
                // The reference plane passes through the view origin and faces against the view
                // direction; the value from CRevGeomUtils.signedDistanceTo is then converted from
                // internal units to millimetres.
                Plane sectionPlane = Plane.CreateByNormalAndOrigin(m_view.ViewDirection.Negate(), m_view.Origin);
                verticalOffset = CRevGeomUtils.signedDistanceTo(sectionPlane, point);
                result = UnitUtils.ConvertFromInternalUnits(verticalOffset, UnitTypeId.Millimeters);
            }
            else
            {
                double viewElevation = 0;
                // Ceiling plans measure from the bottom clip plane and floor plans from the view
                // depth plane; both elevations are already in millimetres.
                if (m_view.ViewType == ViewType.CeilingPlan)
                {
                    viewElevation = viewRangeElevation_mm(PlanViewPlane.BottomClipPlane);
                }
                else
                {
                    viewElevation = viewRangeElevation_mm(PlanViewPlane.ViewDepthPlane);
                }
                // Point Z is converted before subtracting, so a point at 3000 mm over a view depth
                // elevation of 0 gives 3000.
                result = UnitUtils.ConvertFromInternalUnits(point.Z, UnitTypeId.Millimeters) - viewElevation;
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns a float value representing the vertical offset of given coordinate point from view's plane.
        /// NOTE! This version only works for Section and plan views. No 3D view support.
        /// </summary>
        /// <param name="point">Point of interest.</param>
        /// <returns></returns>
        public double topOffset_mm(XYZ point)
        {
            if (m_view.ViewType != ViewType.Section && m_view.ViewType != ViewType.FloorPlan && m_view.ViewType != ViewType.CeilingPlan)
            {
                throw new InvalidOperationException("Only section, floor plan and ceiling plan view is supported");
            }
            
            double result = 0;
            
            if (m_view.ViewType == ViewType.Section)
            {
                double verticalOffset;
                Plane sectionPlane = Plane.CreateByNormalAndOrigin(m_view.ViewDirection.Negate(), m_view.Origin);
                verticalOffset = CRevGeomUtils.signedDistanceTo(sectionPlane, point);
                double farClip = 0;
                // farClip starts at 0 and is filled by CElementParameters.tryGetValue from the
                // section's far clip offset parameter.
                Welvidor.RevitCommonUtils.CElementParameters.tryGetValue<double>(m_view, BuiltInParameter.VIEWER_BOUND_OFFSET_FAR, ref farClip);
                // Both distances are in internal units and are subtracted as magnitudes before
                // conversion, so the result is the remaining depth to the far clip plane in
                // millimetres.
                result = UnitUtils.ConvertFromInternalUnits(Math.Abs(farClip) - Math.Abs(verticalOffset), UnitTypeId.Millimeters);
            }
            else
            {
                double viewElevation = 0;
                
                if (m_view.ViewType == ViewType.CeilingPlan)
                {
                    double endElevation = viewRangeElevation_mm(PlanViewPlane.ViewDepthPlane);
                    double bottomElevation = viewRangeElevation_mm(PlanViewPlane.CutPlane);
                    // Ceiling plans use the higher of the view depth and cut plane elevations as
                    // their top reference.
                    if (bottomElevation > endElevation)
                    {
                        viewElevation = bottomElevation;
                    }
                    else
                    {
                        viewElevation = endElevation;
                    }
                }
                else
                {
                    viewElevation = viewRangeElevation_mm(PlanViewPlane.CutPlane);
                }

                // Positive when the point lies below the reference; for a cut plane at 1200 mm and
                // a point at 800 mm the result is 400.
                result = viewElevation - UnitUtils.ConvertFromInternalUnits(point.Z, UnitTypeId.Millimeters);
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns 'cut plane', 'top clip plane', 'bottom clip plane' or 'view depth plane' elevation where 0 indicates level elevation.
        /// </summary>
        /// <param name="clipPlane">Which elevation is queried.</param>
        /// <returns></returns>
        public double viewRangeElevation_mm(PlanViewPlane clipPlane)
        {
            ViewPlan m_planView = null;
            // The cast makes this method usable only for plan views; any other view type raises
            // InvalidCastException.
            m_planView = (ViewPlan)m_view;
            PlanViewRange range = m_planView.GetViewRange();
            Level level = null;
            double elevation = 0;
            ElementId levelId = null;
            levelId = range.GetLevelId(clipPlane);
            
            double offset = range.GetOffset(clipPlane);
            if (levelId != null)
            {
                // Plane settings that are Unlimited, LevelAbove or LevelBelow have no concrete
                // level, so a fixed value is returned in place of an elevation.
                if (levelId == PlanViewRange.Unlimited || levelId == PlanViewRange.LevelAbove ||
                    levelId == PlanViewRange.LevelBelow)
                {
                    double height = 0;
                    
                    if (clipPlane == PlanViewPlane.ViewDepthPlane)
                    {
                        // The view depth plane gets -1000000 and every other plane +1000000; a
                        // ceiling plan flips the sign. These values are returned without unit
                        // conversion.
                        height = -1000000 * 1.0;
                    }
                    else
                    {
                        height = 1000000 * 1.0;
                    }

                    if (m_view.ViewType == ViewType.CeilingPlan)
                    {
                        height = height * -1;
                    }
                    
                    try
                    {
                        return height;
                    }
                    finally
                    {
                        GC.KeepAlive(this);
                    }
                }
            }
            
            if (levelId != null)
            {
                // A level id that no longer resolves to an element yields 0.
                Element revLevee = m_view.Document.GetElement(levelId);
                if (revLevee == null)
                {
                    try
                    {
                        return 0;
                    }
                    finally
                    {
                        GC.KeepAlive(this);
                    }
                }
                
                level = (Level)revLevee;
                
                // Elevation and offset are both in internal units: a level at 10 ft with a 4 ft
                // offset gives 14 ft, returned as 4267.2 mm.
                elevation = level.ProjectElevation + offset;
            }
            
            try
            {
                // When the range has no level id, elevation stays 0 and the result is 0.
                return UnitUtils.ConvertFromInternalUnits(elevation, UnitTypeId.Millimeters); // returns millimeters
            }
            finally
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Returns a screenshot of the current view as an Bitmap object.
        /// NOTE! User should ensure that the modeling window is not covered by other opened windows (Progress dialog,
        ///       etc.)
        /// </summary>
        /// <returns></returns>
        public Bitmap screenShotImage(Autodesk.Revit.UI.UIDocument uiDoc)
        {
            Autodesk.Revit.DB.Rectangle recSize = null;
            System.Drawing.Rectangle curSize;
            UIView uiView = null;
            // Returns null when no UIView is found for the wrapped view in the given UIDocument.
            uiView = this.uiView(uiDoc);

            if (uiView == null)
            {
                return null;
            }
            recSize = uiView.GetWindowRectangle();
            
            System.Drawing.Point point = new System.Drawing.Point(recSize.Left, recSize.Top);
            // Width and height come from the window rectangle in screen pixels, so the bitmap
            // matches the on-screen window size.
            System.Drawing.Size size = new System.Drawing.Size(recSize.Right - recSize.Left, recSize.Bottom - recSize.Top);
            curSize = new System.Drawing.Rectangle(point, size);
            
            Bitmap screenshot = new Bitmap(curSize.Width, curSize.Height);
            if (screenshot != null)
            { 
                Graphics ga = Graphics.FromImage(screenshot);
                if (ga != null)
                {
                    System.Drawing.Size bmpSize = curSize.Size;
                    // Copies whatever pixels are currently on screen inside that rectangle, so
                    // overlapping windows end up in the image.
                    ga.CopyFromScreen(point, System.Drawing.Point.Empty, bmpSize);
                }

                try
                {
                    // The caller owns the returned Bitmap and is responsible for disposing it.
                    return screenshot;
                }
                finally
                {
                    GC.KeepAlive(this);
                }
            }

            return null;
        }


        /// <summary>
        ///  Returns the active view
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static CRevView activeView(Document doc)
        {
            // Wraps whatever ActiveView returns, which the constructor stores without a null
            // check.
            CRevView crev = new CRevView(doc.ActiveView);
            return crev;
        }


        /// <summary>
        /// Checks if UIDocument has a valid View
        /// </summary>
        /// <param name="uiDoc">Active uidocument.</param>
        /// <returns></returns>
        public static bool isValidView(Autodesk.Revit.UI.UIDocument uiDoc)
        {
            bool isValid = isValidView(uiDoc.ActiveView);
            return isValid;
        }

        /// <summary>
        /// Checks if View is valid
        /// </summary>
        /// <param name="v">View.</param>
        /// <returns></returns>
        public static bool isValidView(View v)
        {
            // Null views and views whose underlying object is no longer valid are rejected first.
            if (v == null || !v.IsValidObject)
            {
                return false;
            }
            
            // Internal, schedule and panel schedule views are also rejected; every other view type
            // counts as valid.
            if (v.IsRevitInternalView() ||
                v.ViewType == ViewType.Schedule ||
                v.ViewType == ViewType.PanelSchedule)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  Returns the assigned view template
        /// </summary>
        /// <returns></returns>
        public View templateView()
        {
            Element elem = null;
            // Views without a template carry the invalid element id, which is filtered out here
            // together with null.
            if (this.m_view.ViewTemplateId != null &&
                this.m_view.ViewTemplateId != ElementId.InvalidElementId)
            {
                elem = this.m_view.Document.GetElement(this.m_view.ViewTemplateId);
                if (elem != null)
                {
                    // Returns null instead when the template id does not resolve to an element.
                    View viewTemplate = (View) elem;
                    try
                    {
                        return viewTemplate;
                    }
                    finally
                    {
                        GC.KeepAlive(this);
                    }
                }
            }
            return null;
        }


        public static double rotationAngle_deg(View view)
        {
          // Returns 0 when the up direction is already the Y axis; otherwise it returns the
          // counterclockwise angle about Z from the up direction to Y, so an up direction along X
          // gives 90.
          if (!view.UpDirection.IsAlmostEqualTo(XYZ.BasisY))
          {
            double a = view.UpDirection.AngleOnPlaneTo(XYZ.BasisY, XYZ.BasisZ);
            return UnitUtils.ConvertFromInternalUnits(a, UnitTypeId.Degrees);
          }
          return 0;
        }

        public static XYZ rotatedCoordinatePoint(View view, XYZ projectPosition)
        {
            
            Transform rotationTransform = null;
            rotationTransform = rotatedViewTransform(view);

            if (rotationTransform != null)
            {
                // Applies the view's rotation, taking a project position into rotated view
                // coordinates.
                return rotationTransform.OfPoint(projectPosition);
            }
            else
            {
                return projectPosition;
            }
            
        }

        public static XYZ projectCoordinatePoint(View view, XYZ rotatedPosition)
        {
            
            Transform rotationTransform = null;
            rotationTransform = rotatedViewTransform(view);

            if(rotationTransform != null)
            {
                // The inverse undoes rotatedCoordinatePoint, so the two methods round-trip a
                // point.
                XYZ inverse = rotationTransform.Inverse.OfPoint(rotatedPosition);
                return inverse;
            }
            
            return rotatedPosition;
        }

        public static Transform rotatedViewTransform(View view)
        {
            Transform result = null;
            
            // Starts as the identity, so an unrotated view leaves points unchanged.
            result = Transform.Identity;
            if (!view.UpDirection.IsAlmostEqualTo(XYZ.BasisY))
            {
                double num = view.UpDirection.AngleOnPlaneTo(XYZ.BasisY, XYZ.BasisZ);
                // The rotation turns about the Z axis through the origin; with an up direction
                // along X, the point (1, 0, 0) maps to (0, 1, 0).
                result = Transform.CreateRotation(XYZ.BasisZ, num);
            }
            
            return result;
        }

        public static void isolateSelectedElements(View view, bool useTransaction)
        {
            Transaction trans = null;
            ICollection<ElementId> elemIds = null;

            // The selection is read from a UIDocument built around the view's document, so it
            // reflects the current user selection.
            UIDocument doc = new UIDocument(view.Document);
            elemIds = doc.Selection.GetElementIds();
            
            // With nothing selected, no transaction is created and the view is left unchanged.
            if (elemIds != null && elemIds.Count > 0)
            {
                Transaction tempTrans = new Transaction(view.Document);
                try
                {
                    trans = tempTrans;
                    if (useTransaction)
                    {
                        // With useTransaction set, the isolation is committed under a localized
                        // transaction name; otherwise the caller's transaction context is used.
                        trans.Start(CRevString.localStr(62112, "Isolate elements"));
                    }

                    view.IsolateElementsTemporary(elemIds);
                    
                    if (useTransaction)
                    {
                        trans.Commit();
                    }
                }
                finally
                {
                    if ((object)trans != null)
                    {
                        ((IDisposable)trans).Dispose();
                    }
                }
            }
        }

        /// <summary>
        ///  Disable isolation mode
        /// </summary>
        /// <param name="view"></param>
        /// <param name="useTransaction"></param>
        public static void disableIsolateMode(View view, bool useTransaction)
        {
            Transaction trans = null;
            // Acts only when temporary hide or isolate is active, so calling it on a normal view
            // does nothing.
            if (view.IsTemporaryHideIsolateActive())
            {
                Transaction tempTrans = new Transaction(view.Document);
                try
                {
                    trans = tempTrans;
                    if (useTransaction)
                    {
                        trans.Start(CRevString.localStr(62110, "Disable temporary isolate elements"));
                    }

                    view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
                    if (useTransaction)
                    {
                        trans.Commit();
                    }
                }
                finally
                {
                    if ((object)trans != null)
                    {
                        ((IDisposable)trans).Dispose();
                    }
                }
            }
        }

        public static bool ensureWorkplane(View view, string transName)
        {
            bool result = false;
            Transaction trans = null;
            Level level = null;
            // A null view raises ArgumentException rather than returning false.
            if (view == null)
            {
                throw new System.ArgumentException("view is null");
            }
            
            SketchPlane plane = null;
            // A view that already has a sketch plane returns true without touching the model.
            if (view.SketchPlane != null)
            {
                result = true;
            }
            else
            {
                // Without a generating level the method returns false, because no plane can be
                // built.
                level = view.GenLevel;
                if (level != null && level.Id != null)
                {
                    if (String.IsNullOrEmpty(transName))
                    {
                        transName = "Setting work plane";
                    }
                    
                    // Unlike the isolate helpers, this method always opens its own transaction,
                    // named transName or the default text.
                    Transaction tempTrans = new Transaction(view.Document, transName);
                    try
                    {
                        trans = tempTrans;
                        trans.Start();
                        
                        plane = SketchPlane.Create(view.Document, level.Id);
                        
                        // If creation yields no plane, the transaction is not committed, and
                        // disposing it rolls back any change; the result stays false.
                        if (plane != null)
                        {
                            view.SketchPlane = plane;
                            trans.Commit();
                            result = true;
                        }
                    }
                    finally
                    {
                        if ((object)trans != null)
                        {
                            ((IDisposable)trans).Dispose();
                        }
                    }
                }
            }

            return result;
        }

        #region Dispose
        /// <summary>
        /// Releases nothing; the wrapped View is not disposed with this wrapper.
        /// </summary>
        private void disposeManaged()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposeManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after Dispose(true) follows the standard dispose pattern
            // and leaves no further cleanup to run.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
