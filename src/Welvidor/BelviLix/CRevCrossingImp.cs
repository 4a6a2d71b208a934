/*
 * Base for crossing route commands that link a routing engine, reached through unmanaged pointers
 * and Module1 calls, with the Revit document and WPF tool windows. Derived classes supply the
 * abstract settings, drawing, wizard and finish steps. This base keeps per-round state (pending
 * event, close and ok requests, crossing mode), which init resets and routeRoundResult reads and
 * clears. Toolbar and view callbacks record what happened and send Esc to Revit. Host elements
 * come from the unmanaged host array through the indexer and are used to work out default bend
 * radii and preview categories. Dispose releases the three native buffers held in fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevCrossingImp : IDisposable
    {
        /// <summary>
        /// Read by routeRoundResult; while set, each round reports that the route should not go on.
        /// init leaves it unchanged.
        /// </summary>
        public bool cancelOperation { get; set; } = false;

        public abstract unsafe bool askSettings(CRouteSettings* settings);

        public abstract unsafe bool drawRoute(CRouteArray* route, bool* confChanged);

        public abstract bool runWizard();

        public abstract void finishCommand();

        public abstract void setErrorMessage(string msg);

        public CRevCrossingImp(UIDocument uiDoc)
        {
            m_uiDocument = uiDoc;
            m_document = uiDoc.Document;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Starts a command round from a clean state: no pending event, close or ok request.
        /// </summary>
        public virtual void init()
        {
            // Only the per-round fields are reset. The static sm_crossingMode is copied, so each
            // round starts from the mode last stored there, which every instance shares.
            m_eventId = CrossingCommandEvents.None;
            m_closeRequested = false;
            m_okRequested = false;
            m_crossingMode = sm_crossingMode;
            m_settingsErrorMsg = null;
        }

        /// <summary>
        /// The curve element a connection host stands for, or null when it is not in the document.
        /// </summary>
        protected unsafe CRevCurveElement this[CConnectionHost* host]
        {
            get
            {
                Element element = m_document.GetElement(new ElementId(global::Module1.connectionHostElementId(host)));
                return element != null ? new CRevCurveElement(element) : null;
            }
        }

        /// <summary>
        /// The engine draws the route; this side tells it whether the configuration changed since
        /// the last round and whether to go on (not after the window was closed or the operation
        /// cancelled).
        /// </summary>
        protected unsafe bool routeRoundResult(bool* confChanged)
        {
            // A null pointer skips the report. Any pending event is cleared either way, so a
            // viewChanged event is dropped here without being reported as a configuration change.
            if (confChanged != null)
                *confChanged = m_eventId == CrossingCommandEvents.confChanged;
            m_eventId = CrossingCommandEvents.None;
            return !m_closeRequested && !cancelOperation;
        }

        /// <summary>
        /// Each of the three native buffers is passed to its own Module1 routine with 1U and its
        /// field is then set to null. A second call therefore finds nothing and does not pass the
        /// same pointer again.
        /// </summary>
        unsafe void releaseUnmanagedResources()
        {
            if (m_partSpace != null)
            {
                // The part spacing is freed and the field is cleared, like the two arrays
                // below.
                CRoutePartSpacing* partSpace = m_partSpace;

                if (partSpace != null)
                {
                    global::Module1.azlo((void*)partSpace, 1U);
                }

                m_partSpace = null;
            }

            if (m_hostArray != null)
            {
                CConnectionHostArray* hostArray = m_hostArray;
                if (hostArray != null)
                {
                    global::Module1.azlp((void*)hostArray, 1U);
                }

                m_hostArray = null;
            }

            if (m_spacingArray != null)
            {
                CRoutePartSpacingArray* spacingArray = m_spacingArray;
                if (spacingArray != null)
                {
                    global::Module1.azlq((void*)spacingArray, 1U);
                }

                m_spacingArray = null;
            }
        }

        public void onViewChanged(object param, EventArgs e)
        {
            // Records the view change for the running round, then moves focus to Revit before
            // sending Esc, so the key goes to Revit rather than to a tool window.
            m_eventId = CrossingCommandEvents.viewChanged;
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Derived classes can override this to force the vertical elbow lookup in
        /// getDefaultBendRadius.
        /// </summary>
        public virtual bool isVerticalCrossing
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Goes through every host that resolves and writes three outputs. trayBendRadius is the
        /// largest tray width_mm times the type's fitting size factor, which starts at 1.0 before
        /// tryGetValue. conduitBendRadius is the largest seekMinimumBendRadius result.
        /// minBendRadius follows the conduit result and otherwise keeps its start value. Example:
        /// trays 100 and 200 wide with factor 1.5 give 150, then 300, so trayBendRadius is 300. An
        /// elbow without a writable radius parameter zeroes that kind's outputs, and its flag makes
        /// later hosts of the same kind skip. One such tray therefore gives 0, even after larger
        /// trays were counted.
        /// </summary>
        protected unsafe void getDefaultBendRadius(double* trayBendRadius, double* conduitBendRadius, double* minBendRadius)
        {
            CRevCurveElement hostElem = null;
            CElementParameters trayFittingSparams = null;
            Element normalFitting = null;
            bool useTrayBendRadius = true;
            bool useConduitBendRadius = true;

            *trayBendRadius = 0;
            *conduitBendRadius = 0;
            *minBendRadius = 1; // Use one foot as a start value.

            // The count and the hosts come from m_hostArray; hosts whose element is not in the
            // document resolve to null and are skipped.
            for (int i = 0; i < global::Module1.bbeh((CObjArray*)m_hostArray); i++)
            {
                CConnectionHost* connectionHost = global::Module1.bdea(m_hostArray, i);
                hostElem = null;
                if (connectionHost != null)
                {
                    hostElem = this[connectionHost];
                }

                if (hostElem == null)
                    continue;

                if (hostElem.isCableTray() && !useTrayBendRadius)
                    continue;
                if (hostElem.isConduit() && !useConduitBendRadius)
                    continue;

                normalFitting = null;
                Element verticalOutsideFitting = null;

                // Vertical crossings, and cable trays whose width and height swap, use the
                // vertical inside elbow for the host's size and also fetch the vertical outside
                // elbow. Other hosts use the plain elbow rule of their curve type.
                if (isVerticalCrossing || (hostElem.isCableTray() && isWidthHeightSwapNeeded(hostElem)))
                {
                    normalFitting =
                    hostElem.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, hostElem.dimensions,
                    CableTrayElbowType.VerticalInside);

                    verticalOutsideFitting =
                    hostElem.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, hostElem.dimensions,
                        CableTrayElbowType.VerticalOutside);
                }
                else
                {
                    normalFitting = hostElem.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows);
                }

                // A host with no elbow fitting adds nothing and leaves both flags unchanged.
                if (normalFitting == null)
                {
                    continue;
                }

                using CElementParameters fittingParams = new CElementParameters(normalFitting);

                trayFittingSparams = fittingParams;

                if (hostElem.isCableTray())
                {
                    // Normal fitting radius parameter.
                    double multiplier = 1.0;
                    hostElem.TypeParameters.tryGetValue(BuiltInParameter.RBS_CABLETRAY_FITTING_SIZE_PARAM, ref multiplier);

                    var radiusParam = trayFittingSparams.parameter(BuiltInParameter.RBS_CABLETRAY_FITTING_RADIUS_PARAM);

                    if ((radiusParam != null) && !radiusParam.isReadOnly)
                    {
                        double trayElbowRadius = hostElem.width_mm * multiplier;

                        if (trayElbowRadius > *trayBendRadius)
                        {
                            *trayBendRadius = trayElbowRadius;
                        }
                    }
                    else
                    {
                        *trayBendRadius = 0;
                        useTrayBendRadius = false;
                    }

                    // A vertical outside elbow without a writable radius disables the tray radius
                    // just as the inside one does, even when the inside radius was usable.
                    if (verticalOutsideFitting != null)
                    {
                        using (var vertOutsideParams = new CElementParameters(verticalOutsideFitting))
                        {
                            CElementParameters vertOutsideParams2 = vertOutsideParams;
                            var radiusParamOutside =
                                vertOutsideParams2.parameter(BuiltInParameter.RBS_CABLETRAY_FITTING_RADIUS_PARAM);

                            if (((radiusParamOutside != null) && !radiusParamOutside.isReadOnly))
                            {
                                // Trust the inside radius instead (this is only valid if the second radius is set automatically by Revit)
                            }
                            else
                            {
                                *trayBendRadius = 0;
                                useTrayBendRadius = false;
                            }
                        }
                    }
                }
                else if (hostElem.isConduit()) // Conduit.
                {
                    double conduitElbowRadius;
                    var radiusParam = trayFittingSparams.parameter(BuiltInParameter.RBS_CONDUIT_FITTING_RADIUS_PARAM);

                    if ((radiusParam != null) && !radiusParam.isReadOnly)
                    {
                         // The cast assumes a conduit's curveType is a CRevConduitType; any other
                         // type throws InvalidCastException.
                         var activeConduit = (CRevConduitType)hostElem.curveType;

                        conduitElbowRadius = activeConduit.seekMinimumBendRadius(hostElem.dimensions);

                        if (conduitElbowRadius > *conduitBendRadius)
                        {
                            *conduitBendRadius = conduitElbowRadius;
                        }

                        *minBendRadius = *conduitBendRadius;
                    }
                    else
                    {
                        *conduitBendRadius = 0;
                        *minBendRadius = 0;
                        useConduitBendRadius = false;
                    }
                }
            }

            // Keeps this object reachable until the loop that reads the unmanaged host array has
            // finished.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// When useTransaction is false, the caller must already have a transaction open, since
        /// Revit refuses Delete outside one. When it is true, the local transaction is committed
        /// only if at least one curve was deleted; otherwise the using block disposes it
        /// uncommitted and Revit rolls it back. Ids whose elements no longer exist are ignored.
        /// </summary>
        protected void deleteClickPointCircle(bool useTransaction)
        {
            Transaction trans = null;

            if ((m_tempDetailCurve1 != null) || (m_tempDetailCurve2 != null))
            {
                using Transaction transaction = new Transaction(m_document, "Delete temporary objects");

                trans = transaction;

                if (useTransaction)
                {
                    trans.Start();
                }

                bool save = false;

                if (m_tempDetailCurve1 != null)
                {
                    Element element = m_document.GetElement(m_tempDetailCurve1);

                    if (element != null)
                    { 
                        m_document.Delete(m_tempDetailCurve1);
                        save = true;
                    }
                }

                if (m_tempDetailCurve2 != null)
                {
                    Element element = m_document.GetElement(m_tempDetailCurve2);

                    if (element != null)
                    {
                        save = true;
                        m_document.Delete(m_tempDetailCurve2);
                    }
                }

                if (useTransaction)
                {
                    if (save)
                    {
                        trans.Commit();
                    }
                }
            }

            GC.KeepAlive(this);
        }

        // Create detail curve in the position where user wants the route to go.
        protected ElementId createClickPointCircle(XYZ clickPoint)
        {
            Transaction transaction = null;

            ElementId detailCurveId = null;

            // In floor plans the curve is probably created to wrong level.
            // Not problem because the curve is removed rightaway.
            if (m_document.ActiveView.ViewType != ViewType.ThreeD)
            {
                using Transaction transact = new Transaction(m_document, "Temp curve");

                transaction = transact;
                transaction.Start();
                Arc clickPointCircle = Arc.Create(clickPoint, 0.06, 0, 2 * Math.PI, m_document.ActiveView.RightDirection, m_document.ActiveView.UpDirection);
                DetailCurve detailCurve = m_document.Create.NewDetailCurve(m_document.ActiveView, clickPointCircle);
                detailCurveId = detailCurve.Id;
                transaction.Commit();
                m_uiDocument.RefreshActiveView();
            }

            GC.KeepAlive(this);

            return detailCurveId;
        }

        /// <summary>
        /// Decides by view type first. A vertical cable tray in a 3D view is always true, a
        /// non-horizontal curve in a floor or ceiling plan is false, and views other than plans,
        /// sections and elevations are false. The remaining cases compare the element's cross axis
        /// (direction × normal) with curveOnPlane (direction × reversed view direction).
        /// </summary>
        protected bool isWidthHeightSwapNeeded(CRevCurveElement curveElem)
        {
            bool result;

            if (curveElem.isVertical() && curveElem.isCableTray() && m_document.ActiveView.ViewType == ViewType.ThreeD)
            {
                GC.KeepAlive(this);

                // Width and height swap will be done automatically by Revit.
                return true;
            }
            else if (m_document.ActiveView.ViewType == ViewType.FloorPlan || m_document.ActiveView.ViewType == ViewType.CeilingPlan)
            {
                if (!curveElem.isHorizontal())
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            else if (m_document.ActiveView.ViewType != ViewType.Section && m_document.ActiveView.ViewType != ViewType.Elevation && m_document.ActiveView.ViewType != ViewType.FloorPlan && m_document.ActiveView.ViewType != ViewType.CeilingPlan)
            {
                GC.KeepAlive(this);
                return false;
            }

            XYZ horizontalDir = m_document.ActiveView.ViewDirection.Negate();
            XYZ curveOnPlane = curveElem.direction.CrossProduct(horizontalDir);
            XYZ crossNormal = curveElem.direction.CrossProduct(curveElem.normal);
            double crossOnPlaneToPos = crossNormal.Negate().AngleTo(curveOnPlane);
            double crossOnPlaneToNeg = crossNormal.AngleTo(curveOnPlane);

            // Taking the smaller angle, to crossNormal or to its negation, folds the result into 0
            // to 90 degrees whatever the sign of the normal. Only an angle above 45 degrees
            // returns true: 60 degrees gives true and 30 degrees gives false.
            double shortestAngle = 0;

            if (crossOnPlaneToPos < crossOnPlaneToNeg)
            {
                shortestAngle = crossOnPlaneToPos;
            }
            else
            {
                shortestAngle = crossOnPlaneToNeg;
            }

            if (shortestAngle > (Math.PI / 4))
            {
                GC.KeepAlive(this);
                return true;
            }

            GC.KeepAlive(this);

            result = false;

            return result;
        }

        /// <summary>
        /// Builds a new list on every call, 15 to 90 in steps of 15, so callers can change it
        /// without affecting others.
        /// </summary>
        protected static List<double> standardAngles()
        {
            List<double> standardAngles = new List<double>();
            standardAngles.Add(15);
            standardAngles.Add(30);
            standardAngles.Add(45);
            standardAngles.Add(60);
            standardAngles.Add(75);
            standardAngles.Add(90);

            return standardAngles;
        }

        /// <summary>
        /// The base offers no smart point selection; it returns false and leaves both click points
        /// as they were.
        /// </summary>
        protected virtual bool selectCrossingSmartPoints(CRevCurveElement referenceCurve, ref XYZ clickPoint1, ref XYZ clickPoint2, bool allowPreselection)
        {
            return false;
        }

        /// <summary>
        /// Passes the new window and view model back through the ref parameters and, unlike
        /// selectConnectionType, does not wait for the window. The button ids are NORMAL_BTN,
        /// LINE_BTN and SMART_BTN, with CLOSE_CROSSMETHOD_BTN for close. Mode buttons run
        /// onSelectionModeChange and the close button runs onCrossingMethodUserClose.
        /// </summary>
        protected void showCrossingMethodToolbar(ref ToolWindow toolWnd, ref CRevToolBarVM toolVm)
        {
            toolWnd = new ToolWindow();

            var r = CRevView.activeView(m_document).uiView(m_uiDocument).GetWindowRectangle();
            toolWnd.Top = r.Top;
            toolWnd.Left = r.Left;
            toolVm = new CRevToolBarVM(CRevString.localStr(65948, "Crossing Method"), "CrossingSelectionTemplate");
            var commandDelegate = new Action<object>(onSelectionModeChange);
            var relayCommand = new RelayCommand(commandDelegate);
            var closeCommand = new Action<object>(onCrossingMethodUserClose);
            var closeRelayCommand = new RelayCommand(closeCommand);

            toolVm.AddButton(new CRevToolBarButtonVM(NORMAL_BTN, relayCommand));

            CRevToolBarButtonVM horizontalBtn = new CRevToolBarButtonVM(LINE_BTN, relayCommand);
            // The line button stays enabled only in floor plans, ceiling plans, elevations and
            // sections.
            if (m_document.ActiveView.ViewType != ViewType.FloorPlan &&
            m_document.ActiveView.ViewType != ViewType.Elevation &&
            m_document.ActiveView.ViewType != ViewType.CeilingPlan &&
            m_document.ActiveView.ViewType != ViewType.Section)
            {
                horizontalBtn.IsEnabled = false;
            }
            toolVm.AddButton(horizontalBtn);

            CRevToolBarButtonVM smartModeBtn = new CRevToolBarButtonVM(SMART_BTN, relayCommand);

            // Smart mode also needs isSmartModeSupported, which is false in this base, and is
            // always off in elevations and sections.
            if (!isSmartModeSupported() || m_document.ActiveView.ViewType == ViewType.Elevation || m_document.ActiveView.ViewType == ViewType.Section)
            {
                smartModeBtn.IsEnabled = false;
            }
            toolVm.AddButton(smartModeBtn);

            toolVm.CloseButton = new CRevToolBarButtonVM(CLOSE_CROSSMETHOD_BTN, closeRelayCommand);

            // The stored static mode is preselected only when its button is enabled in this view;
            // otherwise Normal is shown. Example: a stored Smart mode in a section view starts on
            // the normal button.
            if (smartModeBtn.IsEnabled == true && sm_crossingMode == CRevCrossingMode.Smart)
            {
                toolVm.ButtonById(SMART_BTN).StaticState = true;
            }
            else if (horizontalBtn.IsEnabled == true && sm_crossingMode == CRevCrossingMode.Line)
            {
                toolVm.ButtonById(LINE_BTN).StaticState = true;
            }
            else
            {
                toolVm.ButtonById(NORMAL_BTN).StaticState = true;
            }

            // The window is open until this window is closed.
            // Selection mode can be changed by clicking the buttons in window.
            WindowManager.Instance.ShowModelessWindow(toolWnd, toolVm);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears m_crossingMethodChanged so that a close can be told apart from a mode button,
        /// which sets it to true. Esc is sent to Revit in both cases.
        /// </summary>
        protected void onCrossingMethodUserClose(object param)
        {
            m_crossingMethodChanged = false;
            CRevUtil.sendEscToRevit();
            GC.KeepAlive(this);
        }

        protected void onSelectionModeChange(object param)
        {
            m_crossingMethodChanged = true;
            CRevUtil.sendEscToRevit();
            CRevUtil.setFocusToRevit();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returning true from an override is what enables the smart button in
        /// showCrossingMethodToolbar.
        /// </summary>
        protected virtual bool isSmartModeSupported()
        {
            return false;
        }

        protected virtual bool isMultiCrossing()
        {
            return false;
        }

        /// <summary>
        /// Adds each host's curve category together with its fitting category, once per curve
        /// category. Categories other than conduit, cable tray, pipe and duct are ignored. Example:
        /// hosts conduit, conduit, cable tray give Conduit, ConduitFitting, CableTray,
        /// CableTrayFitting. Returns an empty list when no host resolves.
        /// </summary>
        protected unsafe List<BuiltInCategory> getPreviewCategories()
        {
            List<BuiltInCategory> builtInCats = new List<BuiltInCategory>();

            for (int i = 0; i < global::Module1.bbeh((CObjArray*)m_hostArray); i++)
            {
                CConnectionHost* connectionHost = global::Module1.bdea(m_hostArray, i);
                CRevCurveElement hostElem = null;

                if (connectionHost != null)
                {
                    hostElem = this[connectionHost];
                }

                if (hostElem == null)
                    continue;

                var cat = (BuiltInCategory)hostElem.Category64;
                if (cat == BuiltInCategory.OST_Conduit && !builtInCats.Contains(cat))
                {
                    builtInCats.Add(BuiltInCategory.OST_Conduit);
                    builtInCats.Add(BuiltInCategory.OST_ConduitFitting);
                }
                else if (cat == BuiltInCategory.OST_CableTray && !builtInCats.Contains(cat))
                {
                    builtInCats.Add(BuiltInCategory.OST_CableTray);
                    builtInCats.Add(BuiltInCategory.OST_CableTrayFitting);
                }
                else if (cat == BuiltInCategory.OST_PipeCurves && !builtInCats.Contains(cat))
                {
                    builtInCats.Add(BuiltInCategory.OST_PipeCurves);
                    builtInCats.Add(BuiltInCategory.OST_PipeFitting);
                }
                else if (cat == BuiltInCategory.OST_DuctCurves && !builtInCats.Contains(cat))
                {
                    builtInCats.Add(BuiltInCategory.OST_DuctCurves);
                    builtInCats.Add(BuiltInCategory.OST_DuctFitting);
                }
            }

            GC.KeepAlive(this);

            return builtInCats;
        }

        /// <summary>
        /// Only a true argument releases the native buffers; false does nothing in this base.
        /// </summary>
        protected virtual void Dispose(bool bUnmanagedg)
        {
            if (bUnmanagedg)
                releaseUnmanagedResources();
        }

        /// <summary>
        /// Calling this twice adds no further release, because releaseUnmanagedResources has
        /// already nulled each pointer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        protected UIDocument m_uiDocument;
        protected Autodesk.Revit.DB.Document m_document;
        /// <summary>
        /// Ids of the temporary marker curves that deleteClickPointCircle deletes when their
        /// elements still exist.
        /// </summary>
        protected ElementId m_tempDetailCurve1;
        protected ElementId m_tempDetailCurve2;
        protected double m_requestedOffset;
        protected unsafe CCrossingRouteWizard* m_crossingWizard;
        protected unsafe CMultiCrossingRouteWizard* m_multiCrossingWizard;
        protected unsafe CCrossingRouteWizard* m_crossingWizardBase;
        /// <summary>
        /// Pending event set by callbacks such as onViewChanged and cleared by init and
        /// routeRoundResult.
        /// </summary>
        protected CrossingCommandEvents m_eventId;
        protected bool m_closeRequested = false;
        protected bool m_okRequested = false;
        protected unsafe CRoutePartSpacing* m_partSpace;
        /// <summary>
        /// Native host array that getDefaultBendRadius and getPreviewCategories read and
        /// releaseUnmanagedResources releases.
        /// </summary>
        protected unsafe CConnectionHostArray* m_hostArray;
        protected unsafe CRoutePartSpacingArray* m_spacingArray;
        protected CRevCrossingMode m_crossingMode;
        /// <summary>
        /// Shared by every instance; init copies it into m_crossingMode, and
        /// showCrossingMethodToolbar uses it to choose the preselected button.
        /// </summary>
        protected static CRevCrossingMode sm_crossingMode = CRevCrossingMode.Normal;
        /// <summary>
        /// True after a mode button is clicked, false after the toolbar's close button.
        /// </summary>
        protected bool m_crossingMethodChanged = false;
        protected XYZ m_alignmentDialogLocation;
        protected string m_settingsErrorMsg;

        /// <summary>
        /// Toolbar button ids that showCrossingMethodToolbar passes to the button view models and
        /// to ButtonById.
        /// </summary>
        protected static int NORMAL_BTN = 0;
        protected static int LINE_BTN = 1;
        protected static int SMART_BTN = 2;
        protected static int CLOSE_CROSSMETHOD_BTN = 3;
    }
}
