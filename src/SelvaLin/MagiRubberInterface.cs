/*
 * Wraps the base rubber-band pick so that a list of IRubberDraw objects is told about each cursor
 * position and about the end of the pick. PickPoint checks its arguments and keeps the document,
 * sketch plane and projected start point in static fields. It then copies the draw list and passes
 * its two handlers to RevitRubberPick.PickPoint, and clears the list once that pick returns.
 * Because all of this state is static, only one pick can run at a time.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Diagnostics;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

namespace SelvaLin
{
    internal class MagiRubberInterface : RevitRubberPick
    {
        static List<IRubberDraw> RubberDrawList = new List<IRubberDraw>();
        static bool bNeedNormalize = true;
        static IntPtr RevitHwnd = new IntPtr();
        static UIDocument? RevitUIDoc = null;
        static XYZ? StartPt = null;
        static SketchPlane? RevitSketchPlane = null;
        static XYZ? FirstPt = null;
        static List<Autodesk.Revit.DB.Plane>? NormalizePlanes = null;

        public static XYZ? PickPoint(UIDocument _uidoc, string statusPrompt, XYZ _startPt, SketchPlane _sketchPlane, List<IRubberDraw> rubberDrawList)
        {
            // A null argument, or a process without a main window, throws a plain Exception before
            // the draw list is touched.
            if (_uidoc == null || _startPt == null || _sketchPlane == null || rubberDrawList == null)
                throw new Exception();

            RevitHwnd = Process.GetCurrentProcess().MainWindowHandle;
            if (RevitHwnd == IntPtr.Zero)
            {
                throw new Exception();
            }
            RevitUIDoc = _uidoc;
            StartPt = GetProjectPointOnSketchPlane(_uidoc, _sketchPlane, _startPt);
            RevitSketchPlane = _sketchPlane;
            Document _doc = _uidoc.Document;

            RubberDrawList.Clear();
            RubberDrawList.AddRange(rubberDrawList);


            XYZ? retP = RevitRubberPick.PickPoint(_uidoc, statusPrompt, _sketchPlane,RubberUpdatePositionHandler,RubberStopHandler);


            RubberDrawList.Clear();
           
            return retP;
        }

        /// <summary>
        /// The base class calls this for each new model position. A drawer that throws is skipped,
        /// so the remaining drawers still update. The hints string passed on is always empty here.
        /// RevitUIDoc must already have been set by PickPoint.
        /// </summary>
        public static void RubberUpdatePositionHandler(XYZ mousePos)
        {
                XYZ? pos = new XYZ(mousePos.X, mousePos.Y, mousePos.Z);
                string rubberHints = "";
                foreach (IRubberDraw rubberObj in RubberDrawList)
                {
                    try
                    {
                        rubberObj.OnRubberUpdatePosition(pos, rubberHints);
                    }
                    catch (Exception e)
                    {
                    }
                }
                bNeedNormalize = false;

                // Regenerating lets geometry changed by the drawers show while the pick is still
                // running.
                RevitUIDoc.Document.Regenerate();
        }

        /// <summary>
        /// Exceptions thrown by a drawer are not caught here and reach the base PickPoint, which
        /// calls this handler on both its normal and its failing exit.
        /// </summary>
        public static void RubberStopHandler()
        {
            foreach (IRubberDraw rubberObj in RubberDrawList)
            {
                rubberObj.OnRubberStop();
            }
        }
    }
}
