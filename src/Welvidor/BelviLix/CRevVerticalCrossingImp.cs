/*
 * Vertical crossing command that adds smart element picking to the shared crossing logic. During
 * picking, a modeless toolbar lets the user set top, center or bottom alignment. Toolbar button
 * handlers set m_selModeChange and send Esc. The pick loop in requestSmartAlignment reads that
 * flag to tell a mode switch from a cancel. Helpers convert level elevations to millimetres, taken
 * from the first host curve or from the active view's level. Disposal unhooks the preview
 * controller from its view model before disposing it.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevVerticalCrossingImp : CRevCrossingImp
    {
        #region Share constants

        /// <summary>
        /// These ids are used to create the toolbar buttons and, later, to read which alignment
        /// button is toggled.
        /// </summary>
        protected static int BOTTOM_BTN = 2;
        protected static int CENTER_BTN = 1;
        protected static int TOP_BTN = 0;
        protected static int CLOSE_BTN = 3;

        #endregion

        #region Class data
        protected CRevVerticalCrossingVM m_crossingVm;
        protected VerticalCrossingWindow m_crossingWnd;
        protected CRevPreviewControl m_previewController;

        #endregion
        
        #region Static data
        /// <summary>
        /// Static, so the base class and its multi-crossing subclass share one value for the whole
        /// process.
        /// </summary>
        protected static String m_VmId;

        #endregion

        public CRevVerticalCrossingImp(UIDocument uiDoc)
                :base(uiDoc)
        {
        }
        #region Virtual interface

        /// <summary>
        /// Detaches the preview handler before disposing the controller, so the view model no
        /// longer calls into a disposed object.
        /// </summary>
        private void closeWindow()
        {
            if (m_crossingVm != null)
            {
                if (m_crossingVm.previewVm != null)
                    m_crossingVm.previewVm.ViewChanged -= m_previewController.onViewChanged;
            }

            if (m_previewController != null)
                m_previewController.Dispose();
        }

        /// <summary>
        /// Resets this class's own state before the base init runs.
        /// </summary>
        public override void init()
        {
            m_crossingWnd = null;
            m_firstOffset = true;
            base.init();
        }
        
        /// <summary>
        /// Removes the temporary 3D view only when a preview controller was created.
        /// </summary>
        public override void finishCommand()
        {
            if (m_previewController != null)
                m_previewController.deleteTemporary3DView();
            deleteClickPointCircle(true);
        }

        /// <summary>
        /// Requires m_crossingVm to be set; it is not checked for null here.
        /// </summary>
        public override void setErrorMessage(string msg)
        {
            m_crossingVm.setErrorMessage(msg);
        }

        public override bool isVerticalCrossing { get { return true; } }

        #endregion

        #region Smart selection Event handlers

        /// <summary>
        /// The flag makes requestSmartAlignment retry when the interrupted pick returns no element,
        /// instead of ending; focus goes back to Revit for the next pick.
        /// </summary>
        protected void onSelectionModeChange(Object param)
        {
            m_selModeChange = true;
            CRevUtil.sendEscToRevit();
            CRevUtil.setFocusToRevit();
        }

        /// <summary>
        /// Clearing the flag makes the null pick that follows end the loop and close the toolbar.
        /// </summary>
        protected void onUserClose(Object param)
        {
            m_selModeChange = false;
            CRevUtil.sendEscToRevit();
        }
        #endregion
        #region Smart selection

        /// <summary>
        /// Loop outcome: an element is picked, so the toolbar is closed and the element returned
        /// wrapped; nothing is picked while the flag is set, so the loop re-reads the alignment and
        /// picks again; nothing is picked with the flag clear, so the toolbar is closed and null
        /// returned. If no button is toggled, alignment keeps the caller's value.
        /// </summary>
        protected CRevCurveElement requestSmartAlignment(CRevSelection selectionObj, ref CRevAlignment alignment) 
        {
            ToolWindow toolWnd = null;
            CRevToolBarVM toolVm = null;
            showAlignmentToolbar(ref toolWnd, ref toolVm);
            while (true)
            {
                // Cleared on every pass so only a button press during the coming pick counts as a
                // mode switch.
                m_selModeChange = false;
                // Checked top, then center, then bottom, so the first toggled button wins.
                if (toolVm.ButtonById(TOP_BTN).StaticState)
                    alignment = CRevAlignment.topAlignment;
                else if (toolVm.ButtonById(CENTER_BTN).StaticState)
                    alignment = CRevAlignment.centerAlignment;
                else if (toolVm.ButtonById(BOTTOM_BTN).StaticState)
                    alignment = CRevAlignment.bottomAlignment;
                
                XYZ mousePoint = null;
                Reference mouseReference = null;
                Element smartElement = null;
                
                smartElement = selectionObj.selectElementSmart(ref mousePoint, ref mouseReference, ObjectType.PointOnElement);
                if (smartElement == null)
                {
                    if (!m_selModeChange)
                    {
                        toolWnd.Close();
                        break;
                    }
                    continue;
                }
                toolWnd.Close();
                CRevCurveElement curveSmartElement = new CRevCurveElement(smartElement);
                return curveSmartElement;
            }
            return null;
        }

        /// <summary>
        /// The toolbar is placed at the top-left corner of the active view's window. All three
        /// alignment buttons share one command; only the close button uses onUserClose.
        /// </summary>
        protected void showAlignmentToolbar(ref ToolWindow toolWnd, ref CRevToolBarVM toolVm)
        {
            Autodesk.Revit.DB.Rectangle wnd = null;
            ToolWindow tW = new ToolWindow();
            toolWnd = tW;
            wnd = CRevView.activeView(m_document).uiView(m_uiDocument).GetWindowRectangle();
            tW.Top = wnd.Top;
            tW.Left = wnd.Left;
            CRevToolBarVM tVm = new CRevToolBarVM(CRevString.localStr(65934, "Alignment"), "AlignmentTemplate");
            toolVm = tVm;
            Action<Object> selectionMode = new Action<object>(this.onSelectionModeChange);
            RelayCommand buttonCmd = new RelayCommand(selectionMode);
            Action<Object> onUserCloseCmd = new Action<object>(this.onUserClose);
            RelayCommand userCloseCmd = new RelayCommand(onUserCloseCmd);
            tVm.AddButton(new CRevToolBarButtonVM(TOP_BTN, buttonCmd));
            tVm.AddButton(new CRevToolBarButtonVM(CENTER_BTN, buttonCmd));
            tVm.AddButton(new CRevToolBarButtonVM(BOTTOM_BTN, buttonCmd));
            tVm.CloseButton = new CRevToolBarButtonVM(CLOSE_BTN, userCloseCmd);
            // Top is toggled by default, so the first pick uses top alignment unless the user
            // changes it.
            tVm.ButtonById(TOP_BTN).StaticState = true;
            // Shown modeless, so Revit element picking can run while the toolbar stays open.
            WPFAPI.Views.Utils.WindowManager.Instance.ShowModelessWindow(tW, tVm);
        }

        protected override bool isSmartModeSupported() { return true; }
        #endregion

        /// <summary>
        /// ProjectElevation converted from Revit's internal feet, e.g. 10 ft gives 3048 mm. 3D,
        /// section and elevation views use the reference curve's level. Other views use the view's
        /// GenLevel. The result is 0.0 when the view has no GenLevel.
        /// </summary>
        protected double levelElevation_mm(CRevCurveElement refCurve)
        {
            double levelElevation = 0.0;
            if (m_document.ActiveView.ViewType == ViewType.ThreeD ||
                m_document.ActiveView.ViewType == ViewType.Section||
                (m_document.ActiveView.ViewType == ViewType.Elevation))
            {
                levelElevation = UnitUtils.ConvertFromInternalUnits(refCurve.level.ProjectElevation, UnitTypeId.Millimeters);
            }
            else if (m_document.ActiveView.GenLevel != null)
            {
                levelElevation = UnitUtils.ConvertFromInternalUnits(m_document.ActiveView.GenLevel.ProjectElevation, UnitTypeId.Millimeters);
            }
            return levelElevation;
        }
        /// <summary>
        /// Same view rules as levelElevation_mm, but it reads Level.Elevation, which Revit measures
        /// from the level's elevation base rather than the project origin.
        /// </summary>
        protected double groundLevelElevation_mm(CRevCurveElement refCurve)
        {
            double levelElevation = 0.0;
            if (m_document.ActiveView.ViewType == ViewType.ThreeD ||
                m_document.ActiveView.ViewType == ViewType.Section||
                (m_document.ActiveView.ViewType == ViewType.Elevation))
            {
                levelElevation = UnitUtils.ConvertFromInternalUnits(refCurve.level.Elevation, UnitTypeId.Millimeters);
            }
            else if (m_document.ActiveView.GenLevel != null)
            {
                levelElevation = UnitUtils.ConvertFromInternalUnits(m_document.ActiveView.GenLevel.Elevation, UnitTypeId.Millimeters);
            }
            return levelElevation;
        }

        /// <summary>
        /// Uses the first host curve's level; returns 0.0 when firstCurve finds no curve.
        /// </summary>
        protected double referenceLevelElevation_mm()
        {
            CRevCurveElement firstHost = null;
            firstHost = firstCurve();

            if ((bool)firstHost)
            {
                return levelElevation_mm(firstHost);
            }
            return 0.0;
        }

        /// <summary>
        /// Reads entry 0 of the native host list through CExchList and maps the pointer to a curve
        /// with this class's indexer; returns null when the list is missing or empty.
        /// </summary>
        protected unsafe CRevCurveElement firstCurve()
        {
            if (m_hostArray == null)
                return null;

            if (CExchList.ClistSizeCb(m_hostArray) > 0)
            {
                unsafe
                {
                    CConnectionHost* pConnectionHost = CExchList.ClistGetAtCb(m_hostArray, 0);
                    CRevCurveElement curveElement = this[pConnectionHost];
                    return curveElement;
                }
            }
            return null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base disposal runs even if closeWindow throws.
            if (disposing)
            {
                try
                {
                    closeWindow();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
        }
        
        /// <summary>
        /// Runs once per process when the type is first used, giving every instance the same
        /// identifier.
        /// </summary>
        static CRevVerticalCrossingImp()
        {
            Guid guid = Guid.NewGuid();
            m_VmId = guid.ToString();
        }

        protected bool m_offsetSelected;
        protected bool m_firstOffset;
        /// <summary>
        /// Written by the toolbar handlers and read by the pick loop in requestSmartAlignment.
        /// </summary>
        protected bool m_selModeChange;
        protected CRevAlignment m_alignment;
        protected CRevCurveElement m_alignmentCurve;
    }
}
