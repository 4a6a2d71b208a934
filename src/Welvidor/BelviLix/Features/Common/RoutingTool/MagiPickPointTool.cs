/*
 * Runs a start-point pick in Revit that switches, under a mouse hook, between picking a point on
 * an element and picking a free point. PickPoint loops on PickObject or PickPoint depending on
 * isUsePickObjectCommand. MouseMoveEventHandler_Hook, which receives mouse moves from outside,
 * casts a ray in 3D views and, when the mode should change, flips that flag and posts ESC tagged
 * Continue. The cancelled pick lands in PickPoint's catch, which loops on Continue, ends on Stop
 * and rethrows on a real Escape. escKeyFlag, isUsePickObjectCommand and the Revit window handle
 * are shared between the two.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MCREV_Common;
using Welvidor.RevitAPI.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using WF= System.Windows.Forms;
using View = Autodesk.Revit.DB.View;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class MagiPickPointTool
    {
        /// <summary>
        /// PostMessage queues the key message without waiting, so SendESC returns before the pick
        /// is cancelled.
        /// </summary>
        [DllImport("USER32.DLL")]
        private static extern IntPtr PostMessage(IntPtr hwnd, Int32 msg, IntPtr wparam, IntPtr lparam);

        [DllImport("USER32.DLL")]
        private static extern IntPtr GetFocus();

        private readonly UIDocument revitUIDoc;
        private IntPtr toolbarWindowHandle;
        private IntPtr revitWindowHandle;
        /// <summary>
        /// True only while PickPoint runs, and the mouse hook does nothing otherwise.
        /// </summary>
        private Boolean isPickPointToolStart;
        private Boolean isUsePickObjectCommand;
        private List<BuiltInCategory> allowedCategories;
        private System.Drawing.Point currentScreenPt;
        /// <summary>
        /// Records why the next pick cancellation happened. It is Manual unless SendESC posted the
        /// ESC, in which case it holds the flag SendESC was given.
        /// </summary>
        private ESC_Key_Flag escKeyFlag;

        public MagiPickPointTool(UIDocument uiDoc, IntPtr toolbarWindowHandle, List<BuiltInCategory> categories)
        {
            revitUIDoc = uiDoc;
            this.toolbarWindowHandle = toolbarWindowHandle;
            allowedCategories = categories;
            Init();
        }

        /// <summary>
        /// Throws a bare exception when there is no UI document or main window handle. The pick
        /// starts in element-pick mode. It returns null if a Stop cancellation ends the loop before
        /// any point is picked.
        /// </summary>
        public XYZ PickPoint(ref Element pickedElement)
        {
            if (revitUIDoc == null)
            {
                throw new Exception();
            }

            Init();

            Process currentProcess = Process.GetCurrentProcess();
            revitWindowHandle = currentProcess.MainWindowHandle;

            if (revitWindowHandle == IntPtr.Zero)
            {
                throw new Exception();
            }

            isUsePickObjectCommand = true;
            XYZ modelPoint = null;

            String prompt = CRevString.localStr(66924, "Please enter the start point(pick a blank point, a connector of a segment, a point on a segment or a connector of a device)");
            try
            {
                isPickPointToolStart = true;
                while (true)
                {
                    // Reset on every pass, so a cancellation not posted by SendESC is treated as
                    // the user's own and rethrown.
                    escKeyFlag = ESC_Key_Flag.Manual;

                    if (isUsePickObjectCommand)
                    {
                        try
                        {
                            // The filter limits picking to allowedCategories. A null reference
                            // simply repeats the loop.
                            Reference reference = revitUIDoc.Selection.PickObject(ObjectType.PointOnElement, new PickPointToolFilter(allowedCategories), prompt);
                            if (reference != null)
                            {
                                modelPoint = reference.GlobalPoint;
                                pickedElement = revitUIDoc.Document.GetElement(reference.ElementId);
                                break;
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // Continue falls through, and the loop restarts in whatever mode the
                            // hook has set.
                            if (escKeyFlag == ESC_Key_Flag.Manual)
                            {
                                throw;
                            }

                            if (escKeyFlag == ESC_Key_Flag.Stop)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            modelPoint = revitUIDoc.Selection.PickPoint(prompt);
                            break;
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            if (escKeyFlag == ESC_Key_Flag.Manual)
                            {
                                throw;
                            }

                            if (escKeyFlag == ESC_Key_Flag.Stop)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Cleared before rethrowing so the hook stops reacting once the pick has failed.
                isPickPointToolStart = false;
                throw;
            }

            isPickPointToolStart = false;
            return modelPoint;
        }

        /// <summary>
        /// Ignores moves while the toolbar window has focus, while no pick runs, while the middle
        /// button is pressed, and when the cursor has not moved since the last call.
        /// </summary>
        public void MouseMoveEventHandler_Hook(object sender, WF.MouseEventArgs e)
        {
            if (GetFocus() == toolbarWindowHandle)
            {
                return;
            }

            if (!isPickPointToolStart)
            {
                return;
            }

            if (e.Button == MouseButtons.Middle)
            {
                return;
            }

            System.Drawing.Point screenPt = WF.Cursor.Position;
            if (currentScreenPt.Equals(screenPt))
            {
                return;
            }
            currentScreenPt = screenPt;

            // Null when the view has no sketch plane, and the mode is then left untouched.
            XYZ modelPoint = GetProjectPointOnSketchPlane(revitUIDoc, currentScreenPt);
            if (modelPoint == null)
            {
                return;
            }

            View activeView = revitUIDoc.Document.ActiveView;
            // In 3D views, element-pick mode follows whether the ray under the cursor hits an
            // allowed element. In other views, free-point mode is forced. ESC is posted only when
            // the mode actually changes, so the running pick is not restarted on every move.
            if (activeView is View3D)
            {
                Boolean isIntersected = IsIntersectedWithElements(modelPoint);
                if (isUsePickObjectCommand != isIntersected)
                {
                    isUsePickObjectCommand = isIntersected;
                    SendESC(ESC_Key_Flag.Continue);
                }
            }
            else
            {
                if (isUsePickObjectCommand)
                {
                    isUsePickObjectCommand = false;
                    SendESC(ESC_Key_Flag.Continue);
                }
            }            
        }

        private Boolean IsIntersectedWithElements(XYZ modelPoint)
        {
            View activeView = revitUIDoc.Document.ActiveView;
            if (!(activeView is View3D))
            {
                return false;
            }

            XYZ  viewDirection = activeView.ViewDirection;
            // The ray starts 1000 feet from the point along the view direction and runs back along
            // -viewDirection, so it passes through the cursor point.
            XYZ  revitOriginEndPoint = modelPoint + viewDirection * 1000;

            View3D currentView3D = activeView as View3D;
            List<BuiltInCategory> revitBICList = new List<BuiltInCategory>();
            revitBICList.AddRange(allowedCategories);
            // Some categories in the list bring extra categories into the ray filter. The list is
            // copied first, so allowedCategories itself stays unchanged.
            if (revitBICList.Contains((BuiltInCategory)(-2008000)))
            {
                revitBICList.Add((BuiltInCategory)(-2008123));
                revitBICList.Add((BuiltInCategory)(-2008124));
            }
            else if (revitBICList.Contains((BuiltInCategory)(-2008044)))
            {
                revitBICList.Add((BuiltInCategory)(-2008122));
            }
            ElementMulticategoryFilter categoryFilter =  new Autodesk.Revit.DB.ElementMulticategoryFilter(revitBICList);

            ReferenceIntersector refElementInteractor = new ReferenceIntersector(categoryFilter, FindReferenceTarget.Element, currentView3D);
            // FindNearest yields null when nothing that passes the filter lies along the ray.
            ReferenceWithContext referenceWithContext = refElementInteractor.FindNearest(revitOriginEndPoint, -viewDirection);
            Boolean isCatchedElements = false;
            if (referenceWithContext != null)
            {
                isCatchedElements = true;
            }
            else
            {
                isCatchedElements = false;
            }
            return isCatchedElements;
        }

        /// <summary>
        /// Called by the constructor and at the start of each PickPoint, so no state carries over
        /// from a previous pick.
        /// </summary>
        private void Init()
        {
            revitWindowHandle = IntPtr.Zero;
            isPickPointToolStart = false;
            isUsePickObjectCommand = false;
            currentScreenPt = new System.Drawing.Point();
            escKeyFlag = ESC_Key_Flag.Manual;
        }

        private void SendESC(ESC_Key_Flag flag)
        {
            // The flag is set before posting, so the catch in PickPoint sees it when the pick is
            // cancelled.
            escKeyFlag = flag;

            Int32 WM_KEYDOWN = 0x100;
            PostMessage(revitWindowHandle, WM_KEYDOWN, new IntPtr((Int32)Keys.Escape), IntPtr.Zero);
        }
      
        /// <summary>
        /// Converts the screen point to a model point in the active view, then intersects an
        /// unbound line along the view direction with the view's sketch plane.
        /// </summary>
        private XYZ  GetProjectPointOnSketchPlane(UIDocument uidoc, System.Drawing.Point screenPt)
        {
            View activeView = uidoc.Document.ActiveView;
            XYZ  viewDirection = activeView.ViewDirection;
            
            SketchPlane sketchPlane = uidoc.Document.ActiveView.SketchPlane;
            if (sketchPlane == null)
            {
                return null;
            }

            Plane plane = sketchPlane.GetPlane();
            XYZ  origin = plane.Origin;
            XYZ  normal = plane.Normal;

            CRevView crevView = new CRevView(uidoc.Document.ActiveView);
            XYZ  modelViewPt = crevView.toModelCoordinatesInAllViews(uidoc, screenPt);

            Line line = Line.CreateUnbound(modelViewPt, viewDirection);
            XYZ  modelPt = CRevGeomUtils.getIntersection(origin, normal, line);

            return modelPt;
        }
    }
}
