/*
 * Runs a Revit point pick while tracking the cursor, so callers can redraw previews for each mouse
 * position and can end the pick from code. PickPoint stores the document, sketch plane and update
 * callback in static fields, swaps the active view's sketch plane, and loops on
 * Selection.PickPoint. Meanwhile PickMouseMoveEventHandler turns each new cursor position into a
 * model point and hands it to the callback. SendESC posts an Esc key together with a purpose, so
 * the resulting cancellation ends the pick quietly instead of failing. Two conversion methods map
 * between window pixels and model coordinates using the active UIView's window rectangle and zoom
 * corners. Because all state is static, picks cannot overlap.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Point = System.Drawing.Point;
using System.Windows.Interop;
using System.Windows;

namespace SelvaLin
{
    public partial class RevitRubberPick
    {
        /// <summary>
        /// True only while PickPoint's loop runs; the mouse-move handler does nothing at other
        /// times.
        /// </summary>
        static bool bInPickReaction = false;

        static bool bGoMouseMoveEventHandler = true; //在Revit屏幕上既是鼠标移动又是界面上键入任意按键时会触发MouseMove事件，MouseMove事件的处理函数PickMouseMoveEventHandler被触发后由该变量作为开关决定是否执行。

        /// <summary>
        /// Reset to Manual before each pick attempt. SendESC changes it so the cancellation handler
        /// can tell a user's Esc from one posted by code.
        /// </summary>
        static ESCPurpose ESCFlag = ESCPurpose.Manual;

        /// <summary>
        /// Last cursor position in screen pixels. An event at the same pixel is ignored.
        /// </summary>
        static System.Drawing.Point MousePt = new Point();
        /// <summary>
        /// Last tracked model point. PickPoint returns this value rather than the raw pick result.
        /// </summary>
        static XYZ? MousePtInModel = null;
        static IntPtr RevitHwnd = new IntPtr();
        static UIDocument? RevitUIDoc = null;
        static SketchPlane? RevitSketchPlane = null;
        static RubberUpdatePosition? UpdatePosition = null;

        /// <summary>
        /// Reads Cursor.Position, which is in screen coordinates, instead of the event's location.
        /// Events are ignored while another window is in the foreground. Exceptions from the
        /// callback are swallowed so that one failed update does not stop tracking.
        /// </summary>
        public static void PickMouseMoveEventHandler(object sender, MouseEventArgs e)
        {
            if (bInPickReaction == false || bGoMouseMoveEventHandler == false)
                return;

            System.Drawing.Point p = Cursor.Position;
            if (MousePt.Equals(p))
                return;
            MousePt = p;

            IntPtr h1 = User32.GetForegroundWindow();
            if (h1.ToInt32() != RevitHwnd.ToInt32())
                return;

            MousePtInModel = GetProjectPointOnSketchPlane(RevitUIDoc!, RevitSketchPlane!, MousePt);

            try
            {
                if (UpdatePosition != null)
                    UpdatePosition(MousePtInModel!);

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Finds the open UIView whose id matches the active graphical view, or returns null when
        /// none is open. The conversion methods do not check for null.
        /// </summary>
        private static UIView? GetActiveUIView(UIDocument uidoc)
        {
            ElementId activeViewId = uidoc.ActiveGraphicalView.Id;
            foreach (UIView uiView in uidoc.GetOpenUIViews())
            {
                if (uiView.ViewId == activeViewId)
                    return uiView;
            }
            return null;
        }

        /// <summary>
        /// Maps a window pixel to a model point in three steps. It measures the pixel's distance
        /// and angle from the rectangle's left-bottom corner, rotates the view's right direction
        /// about the view direction by that angle around the first zoom corner, and steps a scaled
        /// distance along the rotated direction.
        /// </summary>
        public static XYZ GetModelPosFromWindowPos(UIDocument uidoc, System.Drawing.Point wp)
        {
            UIView view = GetActiveUIView(uidoc)!;
            Autodesk.Revit.DB.Rectangle uiRect = view.GetWindowRectangle();

            IList<XYZ> zoomCorners = view.GetZoomCorners();

            XYZ FirstPoint = zoomCorners[0];
            XYZ SecondPoint = zoomCorners[1];
            double ViewDiagonal = SecondPoint.Subtract(FirstPoint).GetLength();
            Document doc = uidoc.Document;
            Autodesk.Revit.DB.View docView = doc.ActiveView;
            XYZ viewDirection = doc.ActiveView.ViewDirection;

            //方向向量
            XYZ upDirection = doc.ActiveView.UpDirection;
            XYZ rightDirection = doc.ActiveView.RightDirection;

            double scale;
            double b;
            double phi;
            double AB;
            double A;
            double B;

            double temp;
            double dis;


            // Distance and angle of the pixel from the left-bottom corner of the window rectangle.
            // The angle is the rotation applied next.
            dis = Math.Sqrt(Math.Pow((wp.X - uiRect.Left), 2) + Math.Pow((wp.Y - uiRect.Bottom), 2));
            temp = Math.Acos(Math.Abs(wp.X - uiRect.Left) / dis);

            Transform transform1 = Transform.CreateRotationAtPoint(viewDirection, temp, FirstPoint);

            XYZ uDirection_3d = transform1.OfVector(rightDirection);
            uDirection_3d = uDirection_3d.Normalize();

            double widthReal = Math.Abs(wp.X - uiRect.Left);
            double ConvertM = widthReal / Math.Abs(uiRect.Right - uiRect.Left);

            double hightReal = Math.Abs(wp.Y - uiRect.Bottom);
            double ConvertN = hightReal / Math.Abs(uiRect.Top - uiRect.Bottom);

            double hight = Math.Abs(uiRect.Top - uiRect.Bottom);
            phi = Math.Atan(hight / Math.Abs(uiRect.Right - uiRect.Left)); //裁剪框的对角角度

            // Splits the zoom diagonal into model-space width and height parts in the window's
            // aspect ratio.
            AB = Math.Abs(Math.Cos(phi) * ViewDiagonal);
            b = Math.Abs(Math.Sin(phi) * ViewDiagonal);

            // Example: a 200 by 100 window with a diagonal of 10 gives phi = atan(0.5), AB ≈ 8.94
            // and b ≈ 4.47. A pixel 100 right of Left on the Bottom row gives ConvertM 0.5,
            // ConvertN 0 and angle 0, so the result is 4.47 along the right direction from the
            // first corner.
            A = Math.Sqrt(Math.Pow(b * ConvertN, 2) + Math.Pow(AB * ConvertM, 2));
            scale = A;

            XYZ targetpoint = FirstPoint + uDirection_3d * scale;

            return targetpoint;
        }

        /// <summary>
        /// Maps a model point back to a window pixel. The offset from the first zoom corner is
        /// projected on the right and up directions, each taken as a fraction of the model width A
        /// or height B. These fractions are then scaled to the window rectangle and measured from
        /// Left and Bottom.
        /// </summary>
        public static System.Drawing.Point GetWindowPosFromModelPos(UIDocument uidoc, XYZ modelPos)
        {
            UIView view = GetActiveUIView(uidoc)!;
            Autodesk.Revit.DB.Rectangle uiRect = view.GetWindowRectangle();

            IList<XYZ> zoomCorners = view.GetZoomCorners();

            XYZ FirstPoint = zoomCorners[0];
            XYZ SecondPoint = zoomCorners[1];
            double ViewDiagonal = SecondPoint.Subtract(FirstPoint).GetLength();
            Document doc = uidoc.Document;
            Autodesk.Revit.DB.View docView = doc.ActiveView;
            XYZ viewDirection = doc.ActiveView.ViewDirection;

            //方向向量
            XYZ upDirection = doc.ActiveView.UpDirection;
            XYZ rightDirection = doc.ActiveView.RightDirection;

            Point ret;
            int a, b;
            double dblTemp, dblTemp2;
            double phi;

            double hight = Math.Abs(uiRect.Top - uiRect.Bottom);
            phi = Math.Atan(hight / Math.Abs(uiRect.Right - uiRect.Left)); //裁剪框的对角角度
            double A = Math.Abs(Math.Cos(phi) * ViewDiagonal);
            double B = Math.Abs(Math.Sin(phi) * ViewDiagonal);

            XYZ viewDirection_Model = doc.ActiveView.ViewDirection;
            XYZ upDirection_Model = doc.ActiveView.UpDirection;
            XYZ rightDirection_Model = doc.ActiveView.RightDirection;
            XYZ v = modelPos - FirstPoint;
            double a1 = Math.Abs(rightDirection_Model.DotProduct(v));
            XYZ v2 = modelPos - FirstPoint;
            double b1 = (Math.Abs(upDirection_Model.DotProduct(v2)) / B);

            // Continuing the example above, a1 = 4.47 over A = 8.94 is half of 200 pixels, so the
            // result is Left + 100.
            dblTemp = (uiRect.Right - uiRect.Left) * (a1 / A);
            a = (int)(uiRect.Left + dblTemp);

            dblTemp2 = (uiRect.Top - uiRect.Bottom) * b1;
            b = (int)(uiRect.Bottom + dblTemp2);

            ret = new Point(a, b);
            return ret;
        }

        /// <summary>
        /// Posts WM_KEYDOWN with virtual-key 27 (Esc) to Revit's main window. The message is
        /// handled later, and the pick it cancels reads the flag set here.
        /// </summary>
        public static void SendESC(ESCPurpose flag)
        {
            ESCFlag = flag;
            IntPtr esc_key = new IntPtr(27);
            User32.PostMessage(RevitHwnd, User32.WM_KEYDOWN, esc_key, IntPtr.Zero); //27
        }

        /// <summary>
        /// Returns the last tracked model point. A cancellation while the flag is still Manual,
        /// such as the user pressing Esc, rethrows OperationCanceledException. A cancellation
        /// flagged Stop or Undo ends the loop and returns the point tracked so far, which is null
        /// if nothing was tracked. Any other flag value loops back for a new pick. On every exit
        /// the stop callback runs first, and then the view's old sketch plane is restored.
        /// </summary>
        protected static XYZ? PickPoint(UIDocument _uidoc, string statusPrompt, SketchPlane _sketchPlane, RubberUpdatePosition _updatePosition, RubberStop _stop)
        {
            if (_uidoc == null)
            {
                throw new Exception();
            }

            RevitHwnd = Process.GetCurrentProcess().MainWindowHandle;
            if (RevitHwnd == IntPtr.Zero)
            {
                throw new Exception();
            }

            XYZ? retP = null;
            Exception? e = null;

            MousePtInModel = null;
            RevitUIDoc = _uidoc;
            RevitSketchPlane = _sketchPlane;
            UpdatePosition = _updatePosition;
            Document _doc = _uidoc.Document;
            SketchPlane? oldSketchPlane = _uidoc.Document.ActiveView.SketchPlane;

            // The pick works on the given sketch plane; the old plane saved above is put back on
            // every exit.
            _uidoc.Document.ActiveView.SketchPlane = _sketchPlane;

            try
            {
                bInPickReaction = true;
                bGoMouseMoveEventHandler = true;
                while (true)
                {
                    ESCFlag = ESCPurpose.Manual;
                    // Once a position has been tracked, this turns the mouse handler back on in
                    // case SetGoMouseMoveEvent turned it off.
                    if (MousePtInModel != null)
                    {
                        bGoMouseMoveEventHandler = true;
                    }

                    try
                    {
                        // Snaps to intersections, endpoints, nearest points, midpoints and the
                        // work-plane grid.
                        retP = _uidoc.Selection.PickPoint(Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections |
                     Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Midpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.WorkPlaneGrid, statusPrompt);

                        // The picked point is passed through GetProjectPointOnSketchPlane, and the
                        // result replaces the tracked position that is returned.
                        MousePtInModel = GetProjectPointOnSketchPlane(RevitUIDoc, RevitSketchPlane, retP);
                        break;
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        if (ESCFlag == ESCPurpose.Manual)
                        {
                            throw;
                        }
                        else if (ESCFlag == ESCPurpose.Stop)
                        {
                            break;
                        }
                        else if (ESCFlag == ESCPurpose.Undo)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e0)
            {
                // Runs the same cleanup as the normal exit before the exception is rethrown to the
                // caller.
                e = e0;
                bInPickReaction = false;
                if (_stop != null)
                {
                    _stop();
                }
                _uidoc.Document.ActiveView.SketchPlane = oldSketchPlane;

                throw e;
            }

            bInPickReaction = false;
            if (_stop != null)
            {
                _stop();
            }
            _uidoc.Document.ActiveView.SketchPlane = oldSketchPlane;

            XYZ? pick = MousePtInModel;
            return pick;
        }

        protected static bool IsInPickReaction()
        {
            return bInPickReaction;
        }

        /// <summary>
        /// Moves the system cursor to the window pixel for the given position and records both
        /// values. A following mouse-move event at that pixel is then treated as unchanged.
        /// </summary>
        protected static void UpdateMousePosition(XYZ position, bool moveMouse)
        {
            MousePtInModel = position;
            MousePt = GetWindowPosFromModelPos(RevitUIDoc!, position);
            User32.SetCursorPos(MousePt.X, MousePt.Y);
        }

        /// <summary>
        /// Returns null before any position is tracked, even though the return type is
        /// non-nullable.
        /// </summary>
        protected static XYZ GetMousePtInModel()
        {
            return MousePtInModel!;
        }

        /// <summary>
        /// Turns the mouse-move handler off or on. PickPoint turns it back on at the start and,
        /// once a position exists, before each pick attempt.
        /// </summary>
        protected static void SetGoMouseMoveEvent(bool b)
        {
            bGoMouseMoveEventHandler = b;
        }
    }
}
