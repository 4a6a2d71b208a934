/*
 * Handles keyboard input during a 3D routing pick. PickPoint arms the helper and hands the pick to
 * RubberStripSegment, and KeyboardEventHandler, which receives key events from outside, acts on
 * keys only while that pick runs. Digits open an input widget over the first rubber dimension, and
 * Tab moves the widget to the next dimension after confirming the current value. Arrows and axis
 * letters choose an axis or arc, plus and minus rescale and redraw the coordinate system inside
 * CurrentOpenTransaction, and Space swaps the toolbar size between the start connector's size and
 * a saved one. RubberStripSegment, RoutingCoordinateSystem and CurrentOpenTransaction are used
 * without null checks, so they must be set before these methods run.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MCREV_Common;
using WF= System.Windows.Forms;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class Magi3DRoutingToolInteractionHelper
    {
        /// <summary>
        /// Win32 call that returns the window with keyboard focus on the calling thread. It is
        /// compared with ToolWindowHandle so that keys typed into the tool window are ignored.
        /// </summary>
        [DllImport("USER32.DLL")]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// Rubber-band segment that performs the actual pick. Its MagiRubberDrawList supplies the
        /// dimensions and the MEP segment drawer used here.
        /// </summary>
        public MagiRubberStripMEPSegment RubberStripSegment { get; set; }
        public IntPtr ToolWindowHandle { get; set; }
        public ThreeDRoutingCoordinateSystem RoutingCoordinateSystem { get; set; }
        public BuiltInCategory CurrentCategoryInRouting { get; set; }
        /// <summary>
        /// Must be an open transaction when plus or minus is handled, because that branch commits
        /// it and starts it again under a new name.
        /// </summary>
        public Transaction CurrentOpenTransaction { get; set; }

        private CRevInputWidgetVM inputWidgetVM;
        private InputWidgetWindow inputWidgetWindow;

        /// <summary>
        /// Set only while PickPoint runs and cleared on both its normal and exceptional exits, so
        /// keys arriving at other times are ignored.
        /// </summary>
        private bool isPreparedForKeyboardInput;
        /// <summary>
        /// True when no widget session is active. A digit sets it false, and it goes back to true
        /// when the session ends or TextPosition fails. Tab is acted on only while it is false.
        /// </summary>
        private bool isFirstKeyboardInput;
        /// <summary>
        /// Rebuilt on each accepted key. It holds at most the linear and then the angular dimension
        /// of the first dimension drawer.
        /// </summary>
        private List<Dimension> dimensionListInView;
        private Dimension currentDimension;
        private UIDocument revitUIDocument;

        private CRevRoutingToolBarVM routingToolBarVM;
        private Connector currentStartConnector;
        /// <summary>
        /// Counts Space presses since PickPoint started. Odd counts apply the start connector's
        /// size and even counts restore oldSizeDimension.
        /// </summary>
        private Int32 indexOfSpaceKey;
        /// <summary>
        /// Toolbar size saved on each odd Space press so that the following even press can restore
        /// it.
        /// </summary>
        private Welvidor.RevitAPI.Common.DimensionData oldSizeDimension;

        public Magi3DRoutingToolInteractionHelper(UIDocument uiDoc)
        {
            revitUIDocument = uiDoc;
            inputWidgetVM = null;
            inputWidgetWindow = null;
            isPreparedForKeyboardInput = false;
            isFirstKeyboardInput = true;
            dimensionListInView = new List<Dimension>();
            currentDimension = null;
            routingToolBarVM = null;
            currentStartConnector = null;
            indexOfSpaceKey = 0;
            oldSizeDimension = null;
        }

        /// <summary>
        /// Throws a bare exception, before any state changes, when the process has no main window
        /// handle. Per-pick state is reset so that Space toggling starts with an odd press on every
        /// pick. referenceCurve and the result pass straight through RubberStripSegment.PickPoint.
        /// </summary>
        public XYZ PickPoint(MEPCurve currentStartMEPCurve, Connector currentStartConnector, ThreeDRoutingCoordinateSystem coordinateSystem, CRevCurveDialogData mepCurveData, CRevRoutingToolBarVM toolBarVm, ref CRevCurveElement referenceCurve)
        {
            isPreparedForKeyboardInput = true;
            Process currentProcess = Process.GetCurrentProcess();
            IntPtr mainProcessHandle = currentProcess.MainWindowHandle;
            if (mainProcessHandle == IntPtr.Zero)
            {
                throw new Exception();
            }

            routingToolBarVM = toolBarVm;
            this.currentStartConnector = currentStartConnector;
            indexOfSpaceKey = 0;
            oldSizeDimension = null;

            XYZ modelEndPoint = null;
            try
            {
                RubberStripSegment.Init();
                modelEndPoint = RubberStripSegment.PickPoint(currentStartMEPCurve, coordinateSystem, mepCurveData, toolBarVm, ref referenceCurve);
            }
            catch (Exception)
            {
                // Keyboard handling is disarmed before rethrowing, so a cancelled or failed pick
                // leaves no live key handling.
                isPreparedForKeyboardInput = false;
                throw;
            }

            isPreparedForKeyboardInput = false;
            return modelEndPoint;
        }

        /// <summary>
        /// Returns 1 after acting on the key and 0 when it leaves the key alone. Keys are skipped
        /// while the tool window has focus or no pick is running.
        /// </summary>
        public Int32 KeyboardEventHandler(object sender, KeyEventArgs e)
        {
            if (GetFocus() == ToolWindowHandle)
            {
                return 0;
            }

            if (!isPreparedForKeyboardInput)
            {
                return 0;
            }

            // Shift makes the first coordinate-system element the only selection, replacing
            // whatever else was selected. Shift then fails the key filter below, so the method
            // still returns 0.
            if (e.KeyCode == Keys.ShiftKey)
            {
                ICollection<ElementId> selectionIds = revitUIDocument.Selection.GetElementIds();
                if (selectionIds == null || selectionIds.Count != 1 || !selectionIds.Contains(RoutingCoordinateSystem.AllElementIds[0]))
                {
                    SelectionExtension.ClearSelection(revitUIDocument.Selection);
                    List<ElementId> elementIds = new List<ElementId>();
                    elementIds.Add(RoutingCoordinateSystem.AllElementIds[0]);
                    revitUIDocument.Selection.SetElementIds(elementIds);
                }
            }

            // Only Tab, digits, arrows, the R/G/B and X/Y/Z letters, Space (when the route does
            // not start from a blank point) and plus/minus pass this filter.
            if (e.KeyCode != Keys.Tab && !IsNumberKey(e.KeyCode) && !IsArrowKey(e.KeyCode) && !IsXYZOrRGBKey(e.KeyCode) && !IsAddOrSubtract(e.KeyCode) )
            {
                return 0;
            }

            // Tab is dropped until a digit has started a widget session.
            if (isFirstKeyboardInput && !IsNumberKey(e.KeyCode) && !IsArrowKey(e.KeyCode) && !IsXYZOrRGBKey(e.KeyCode) && !IsAddOrSubtract(e.KeyCode))
            {
                return 0;
            }

            // Without any rubber dimension every key is ignored from here on, including the axis
            // and scale keys.
            CollectDimensionsInView();
            if (dimensionListInView.Count == 0)
            {
                return 0;
            }

            if (isFirstKeyboardInput)
            {
                if (IsNumberKey(e.KeyCode))
                {
                    isFirstKeyboardInput = false;
                    // The linear dimension comes first whenever the dimension drawer has one,
                    // because CollectDimensionsInView adds it before the angular one.
                    currentDimension = dimensionListInView[0];
                    inputWidgetVM = new CRevInputWidgetVM();
                    // Dimension values are in Revit's internal feet, and 304.8 converts them to
                    // millimetres (0.5 ft gives 152.4). GetValueByNumberKey then overwrites this
                    // value with the pressed digit, so the widget opens showing that digit.
                    double value = (double)currentDimension.Value.Value * 304.8;
                    GetValueByNumberKey(e.KeyCode, ref value);
                    inputWidgetVM.InputValue.Value = Math.Round(value, 0);

                    // Checked before TextPosition is used to place the window. If reading it
                    // throws, the session is reset and the key still counts as handled.
                    if (DealWithExceptionInRevit())
                    {
                        return 1;
                    }

                    CRevView revView = new CRevView(revitUIDocument.Document.ActiveView);
                    System.Drawing.Point screenTextPos = revView.toPhysicalCoordinatesInAllViews(revitUIDocument, currentDimension.TextPosition);
                    inputWidgetWindow = new InputWidgetWindow(false);
                    inputWidgetWindow.Left = screenTextPos.X;
                    inputWidgetWindow.Top = screenTextPos.Y;

                    // Only a true result sends the entered value to RubberStripSegment as a length
                    // and closes the widget.
                    bool isOK = WindowManager.Instance.ShowWindow(inputWidgetWindow, inputWidgetVM, "Magi3DRoutingToolInteractionHelper.KeyboardEventHandler");
                    if (isOK)
                    {
                        RubberStripSegment.ConfirmInputLengthHandler_NoMove(inputWidgetVM.InputValue.Value, false);

                        inputWidgetWindow.Close();
                        inputWidgetWindow = null;
                        inputWidgetVM = null;                    
                    }

                    // Reached whether or not the widget confirmed, so the next digit starts a
                    // fresh session.
                    isFirstKeyboardInput = true;
                    currentDimension = null;                
                    return 1;
                }
                else if (IsArrowKey(e.KeyCode) || IsXYZOrRGBKey(e.KeyCode))
                {
                    // Up picks the arc on the XOY plane, Down the arc on YOZ and Left/Right the
                    // arc on XOZ. R/G/B pick the local up, right and forward axes, and X/Y/Z pick
                    // the world axes.
                    if (e.KeyCode == Keys.Up)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ArcIdOnXOYCoordinatePlane;
                    }
                    else if (e.KeyCode == Keys.Down)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ArcIdOnYOZCoordinatePlane;
                    }
                    else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ArcIdOnXOZCoordinatePlane;
                    }
                    else if (e.KeyCode == Keys.R)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.UpAxisIdOfLocalCoordinate;
                    }
                    else if (e.KeyCode == Keys.G)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.RightAxisIdOfLocalCoordinate;
                    }
                    else if (e.KeyCode == Keys.B)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ForwardAxisIdOfLocalCoordinate;
                    }
                    else if (e.KeyCode == Keys.X)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.XAxisIdOfWorldCoordinate;
                    }
                    else if (e.KeyCode == Keys.Y)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.YAxisIdOfWorldCoordinate;
                    }
                    else if (e.KeyCode == Keys.Z)
                    {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ZAxisIdOfWorldCoordinate;
                    }
                    else if (e.KeyCode == Keys.Space && RoutingCoordinateSystem.RoutingPathStartFrom != RoutingStartFrom.BlankPoint)
                    {
                        return DealWithSpaceKey();
                    }

                    RubberStripSegment.SendESC(ESC_Key_Flag.Continue);
                    return 1;
                }
                else if (IsAddOrSubtract(e.KeyCode))
                {
                    if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus)
                    {
                        // ScaleCoefficient is static, so every coordinate system shares it. Plus
                        // multiplies it by 1.5 up to a cap of 20 (15 becomes 22.5, then 20), and
                        // minus multiplies it by 2/3 down to a floor of 0.05.
                        ThreeDRoutingCoordinateSystem.ScaleCoefficient *= 1.5;
                        if (ThreeDRoutingCoordinateSystem.ScaleCoefficient > 20)
                        {
                            ThreeDRoutingCoordinateSystem.ScaleCoefficient = 20;
                        }
                    }
                    else
                    {
                        ThreeDRoutingCoordinateSystem.ScaleCoefficient *= (2.0 / 3.0);
                        if (ThreeDRoutingCoordinateSystem.ScaleCoefficient < 0.05)
                        {
                            ThreeDRoutingCoordinateSystem.ScaleCoefficient = 0.05;
                        }
                    }

                    // The selected element's position in AllElementIds is taken before deletion.
                    // After recreation, the element at that same index in the new list is
                    // selected.
                    int index = RoutingCoordinateSystem.AllElementIds.FindIndex(RubberStripSegment.CoordinateSystem.SelectedAxisOrArcId.Equals);

                    // Deletion, redraw and commit happen in the transaction that is already open.
                    // The transaction is then started again so that routing continues inside an
                    // open transaction.
                    CurrentOpenTransaction.SetName("Draw Coordinate"); 
                    RoutingCoordinateSystem.DeleteAllElements();
                    RubberStripSegment.RubberStopHandler();
                    RoutingCoordinateSystem.CreateCoordinateByDirectShape(CurrentCategoryInRouting);
                    RoutingCoordinateSystem.SelectedAxisOrArcId = RoutingCoordinateSystem.AllElementIds[index];
                    CurrentOpenTransaction.Commit();

                    CurrentOpenTransaction.Start("Create a new MEP Curve");
                    RubberStripSegment.ScaleAxisOrArcIdByKeyboard = RoutingCoordinateSystem.AllElementIds[index];
                    RubberStripSegment.SendESC(ESC_Key_Flag.Continue);
                    return 1;            
                }
            }
            else
            {
                //change dimension
                if (e.KeyCode == Keys.Tab)
                {
                    // With a single dimension there is nothing to switch to, so Tab is not
                    // handled.
                    if (dimensionListInView.Count <= 1)
                    {
                        return 0;
                    }

                    // The value typed so far is read before the widget is closed and its view
                    // model dropped.
                    double previousInputValue = inputWidgetVM.InputValue.Value;

                    inputWidgetWindow.Close();
                    inputWidgetWindow = null;
                    inputWidgetVM = null;

                    // The value leaving the widget is committed with true, whereas the final
                    // confirm below passes false. A dimension that is neither length nor angle is
                    // not sent.
                    if (IsLengthDimensionOfMEPCurve(currentDimension))
                    {
                        RubberStripSegment.ConfirmInputLengthHandler_NoMove(previousInputValue, true);
                    }
                    else if (IsAngleDimensionOfMEPCurve(currentDimension))
                    {
                        RubberStripSegment.ConfirmInputAngleHandler_NoMove(previousInputValue, true);
                    }
                    // Moves to the next dimension and wraps around. With linear at 0 and angular
                    // at 1, Tab from the angular one returns to the linear one. If
                    // currentDimension is missing from the freshly collected list, IndexOf gives
                    // -1 and entry 0 is chosen.
                    int index = dimensionListInView.IndexOf(currentDimension);
                    if (index < (dimensionListInView.Count - 1))
                    {
                        currentDimension = dimensionListInView[index + 1];
                    }
                    else
                    {
                        currentDimension = dimensionListInView[0];
                    }

                    // Linear values become millimetres, and angular values are radians turned into
                    // degrees (π/4 gives 45). Both are rounded to whole numbers for the widget.
                    double actualValue = (double)currentDimension.Value.Value * 304.8;
                    if (currentDimension is AngularDimension)
                    {
                        actualValue = (double)currentDimension.Value.Value * 180 / Math.PI;
                    }

                    inputWidgetVM = new CRevInputWidgetVM();

                    // Here the check runs after the new view model is created, and it clears that
                    // view model on failure.
                    if (DealWithExceptionInRevit())
                    {
                        return 1;
                    }

                    CRevView revView = new CRevView(revitUIDocument.Document.ActiveView);
                    System.Drawing.Point screenTextPos = revView.toPhysicalCoordinatesInAllViews(revitUIDocument, currentDimension.TextPosition);
                    inputWidgetVM.InputValue.Value = Math.Round(actualValue, 0);
                    inputWidgetWindow = new InputWidgetWindow(true);
                    inputWidgetWindow.Left = screenTextPos.X;
                    inputWidgetWindow.Top = screenTextPos.Y;
                    bool isOK = WindowManager.Instance.ShowWindow(inputWidgetWindow, inputWidgetVM, "Magi3DRoutingToolInteractionHelper.KeyboardEventHandler");
                    if (isOK)
                    {
                        // The confirmed value goes to the length or the angle handler, matching
                        // the dimension being edited.
                        if (IsLengthDimensionOfMEPCurve(currentDimension))
                        {
                            RubberStripSegment.ConfirmInputLengthHandler_NoMove(inputWidgetVM.InputValue.Value, false);
                        }
                        else if (IsAngleDimensionOfMEPCurve(currentDimension))
                        {
                            RubberStripSegment.ConfirmInputAngleHandler_NoMove(inputWidgetVM.InputValue.Value, false);
                        }

                        inputWidgetWindow.Close();
                        inputWidgetWindow = null;
                        inputWidgetVM = null;
                    }

                    isFirstKeyboardInput = true;
                    currentDimension = null;
                    return 1;
                }            
            }

            return 0;
        }

        /// <summary>
        /// Reading TextPosition is the probe. If Revit throws InvalidOperationException, the widget
        /// session is reset and true tells the caller to return 1 at once.
        /// </summary>
        private Boolean DealWithExceptionInRevit()
        {
            try
            {
                XYZ textPosition = currentDimension.TextPosition;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                inputWidgetVM = null;
                isFirstKeyboardInput = true;
                currentDimension = null;
                return true;
            }
            return false;
        } 

        private Boolean IsNumberKey(Keys key)
        {
            if ((key >= Keys.D0 && key <= Keys.D9) || (key >= Keys.NumPad0 && key <= Keys.NumPad9))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Relies on Left, Up, Right and Down being consecutive Keys values.
        /// </summary>
        private Boolean IsArrowKey(Keys key)
        {
            if (key >= Keys.Left && key <= Keys.Down)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Space counts as an axis key only when the route does not start from a blank point, so
        /// otherwise it fails the handler's filter.
        /// </summary>
        private Boolean IsXYZOrRGBKey(Keys key)
        {
            if ((key >= Keys.X && key <= Keys.Z) || key == Keys.R || key == Keys.G || key == Keys.B || (key == Keys.Space && RoutingCoordinateSystem.RoutingPathStartFrom != RoutingStartFrom.BlankPoint))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers both the numeric keypad and the main-row plus and minus keys.
        /// </summary>
        private Boolean IsAddOrSubtract(Keys key)
        {
            switch (key)
            {
                case Keys.Add:
                case Keys.Subtract:
                case Keys.Oemplus:
                case Keys.OemMinus:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Odd presses save the active toolbar size and apply the start connector's size, and even
        /// presses restore the saved size. Sizes are compared and written as strings rounded to one
        /// decimal, so a match is an exact string match with the toolbar selection. Returns 1 even
        /// when there is no start connector and nothing changes.
        /// </summary>
        private int DealWithSpaceKey()
        {
            if (currentStartConnector != null)
            {
                indexOfSpaceKey++;
                bool isFindSameSize = false;
                if (indexOfSpaceKey % 2 == 1)
                {
                    oldSizeDimension = routingToolBarVM.activeSize();

                    if (currentStartConnector.Shape == ConnectorProfileType.Round)
                    {
                        // Connector sizes are in feet. A radius of 0.25 ft gives 0.5 × 304.8 =
                        // 152.4 mm, formatted as a string in the current culture.
                        String size = Convert.ToString(Math.Round(currentStartConnector.Radius * 2 * 304.8, 1));
                        if (size.Equals(routingToolBarVM.selectedDiameter))
                        {
                            isFindSameSize = true;
                        }
                        else
                        {
                            routingToolBarVM.selectedDiameter = size;
                        }
                    }
                    else
                    {
                        String width = Convert.ToString(Math.Round(currentStartConnector.Width * 304.8, 1));
                        String height= Convert.ToString(Math.Round(currentStartConnector.Height * 304.8, 1));
                        if (width.Equals(routingToolBarVM.selectedWidth) && height.Equals(routingToolBarVM.selectedHeight))
                        {
                            isFindSameSize = true;
                        }
                        else
                        {
                            routingToolBarVM.selectedWidth = width;
                            routingToolBarVM.selectedHeight = height;
                        }
                    }
                }
                else if (indexOfSpaceKey % 2 == 0)
                {
                    // Saved values are rounded as stored, without the 304.8 scaling applied to
                    // connector sizes.
                    if (oldSizeDimension != null)
                    {
                        if (oldSizeDimension.Shape == ConnectorProfileType.Round)
                        {
                            String size = Convert.ToString(Math.Round(oldSizeDimension.Diameter, 1));
                            if (size.Equals(routingToolBarVM.selectedDiameter))
                            {
                                isFindSameSize = true;
                            }
                            else
                            {
                                routingToolBarVM.selectedDiameter = size;
                            }
                        }
                        else
                        {
                            String width = Convert.ToString(Math.Round(oldSizeDimension.Width, 1));
                            String height= Convert.ToString(Math.Round(oldSizeDimension.Height, 1));
                            if (width.Equals(routingToolBarVM.selectedWidth) && height.Equals(routingToolBarVM.selectedHeight))
                            {
                                isFindSameSize = true;
                            }
                            else
                            {
                                routingToolBarVM.selectedWidth = width;
                                routingToolBarVM.selectedHeight = height;
                            }
                        }
                    }
                }

                // When the size changed, the first MEP segment drawer is redrawn at its own end
                // point, the document is regenerated and ESC tagged Continue is sent.
                if (!isFindSameSize)
                {
                    foreach (MagiRubberDrawBase subItem in RubberStripSegment.MagiRubberDrawList)
                    {
                        MagiRubberDrawMEPSegment magiRubberDrawMEPSegment = subItem as MagiRubberDrawMEPSegment;
                        if (magiRubberDrawMEPSegment != null)
                        {
                            magiRubberDrawMEPSegment.OnRubberUpdatePosition(magiRubberDrawMEPSegment.EndPoint, String.Empty);
                            revitUIDocument.Document.Regenerate();
                            break;
                        }
                    }
                    RubberStripSegment.SendESC(ESC_Key_Flag.Continue);
                }
            }
            return 1;
        }

        private Boolean GetValueByNumberKey(Keys key, ref double numberValue)
        {
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                // Keys.D0 is 48 and Keys.NumPad0 is 96, so the subtraction gives the digit. D7
                // (55) and NumPad7 (103) both yield 7.
                numberValue = (Int32)key - 48;
                return true;
            }
            else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                numberValue = (Int32)key - 96;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the first MagiRubberDrawDimensions in the draw list is used. Its linear dimension
        /// goes in before its angular one, so the list holds 0 to 2 entries.
        /// </summary>
        private void CollectDimensionsInView()
        {
            this.dimensionListInView.Clear();

            foreach (MagiRubberDrawBase subItem in RubberStripSegment.MagiRubberDrawList)
            {
                MagiRubberDrawDimensions magiRubberDrawDimensions = subItem as MagiRubberDrawDimensions;
                if (magiRubberDrawDimensions != null)
                {
                    if (magiRubberDrawDimensions.LinearDimension != null)
                    {
                        this.dimensionListInView.Add(magiRubberDrawDimensions.LinearDimension);
                    }

                    if (magiRubberDrawDimensions.AngularDimension != null)
                    {
                        this.dimensionListInView.Add(magiRubberDrawDimensions.AngularDimension);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Checks every dimension drawer in the list, not only the first one that
        /// CollectDimensionsInView uses.
        /// </summary>
        private Boolean IsLengthDimensionOfMEPCurve(Dimension dimension)
        {
            foreach (MagiRubberDrawBase subItem in RubberStripSegment.MagiRubberDrawList)
            {
                 MagiRubberDrawDimensions magiRubberDrawDimensions = subItem as MagiRubberDrawDimensions;
                 if (magiRubberDrawDimensions != null)
                 {
                     if (magiRubberDrawDimensions.LinearDimension != null && magiRubberDrawDimensions.LinearDimension == dimension)
                     {
                         return true;
                     }
                 }
            }
            return false;
        }

        private Boolean IsAngleDimensionOfMEPCurve(Dimension dimension)
        {
            foreach (MagiRubberDrawBase subItem in RubberStripSegment.MagiRubberDrawList)
            {
                MagiRubberDrawDimensions magiRubberDrawDimensions = subItem as MagiRubberDrawDimensions;
                if (magiRubberDrawDimensions != null)
                {
                    if (magiRubberDrawDimensions.AngularDimension != null && magiRubberDrawDimensions.AngularDimension == dimension)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
