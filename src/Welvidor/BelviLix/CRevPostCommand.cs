/*
 * Defines the shared base for Revit post-operation commands and several drawing commands built on
 * it. The base keeps document handles, a model updater and a CommandState; setState raises
 * stateChanged on real changes. CRevDrawCurve drives curve drawing from a tool window: button
 * handlers record a requested fitting or branch type and send Esc keys to Revit, changeBranch
 * edits the chosen curve's junction type in a transaction and switches the command to
 * CreateSimilar, and the can* predicates gate buttons on the updater's last added curves.
 * CRevPostCreateSimilar implements every abstract member as a no-op.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Common.Element;
using Autodesk.Revit.UI;
using System.Windows;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Communication;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Abstract class for a one BelviLix command.
    /// </summary>
    public abstract partial class CRevPostCommand : ILifeSpanBounded
    {
        #region fields

        protected Document m_document;
        protected UIDocument m_uiDocument;
        protected UIApplication m_uiApplication;

        protected Element m_targetType;
        protected CRevUpdater m_dModelUpdater;
        protected string m_transactionName;

        /// <summary>
        /// Written only through setState so that stateChanged is raised on every real change.
        /// </summary>
        private CommandState m_state;
        /// <summary>
        /// Reset to zero by setState each time the state is set to WaitExternalEvent.
        /// </summary>
        private int m_waitExternalEventCount;

        #endregion

        #region Public Methods

        /// <summary>
        /// Name for the Revit transaction; each subclass decides what is returned when nothing was
        /// assigned.
        /// </summary>
        public abstract String transactionName { get; set; }

        /// <summary>
        /// Hooks for the temporary object; subclasses return true on success, and
        /// CRevPostCreateSimilar reports success without doing anything.
        /// </summary>
        protected abstract bool createTemporaryObj();

        protected abstract bool deleteTemporaryObj();

        protected abstract void postOperation();

        #endregion

        #region Events

        /// <summary>
        /// This event is sent whenever the internal state of a command changes.
        /// </summary>
        public event EventHandler stateChanged;

        public event EventHandler onPostOperation;

        public virtual event EventHandler LifeSpanStarted;
        public virtual event EventHandler LifeSpanEnded;
        /// <summary>
        /// Static, so one subscriber hears about post commands of every subclass; the new command
        /// travels as the event argument.
        /// </summary>
        public static event EventHandler<ILifeSpanBounded> newPostCommandStarted;

        #endregion

        #region Public Properties

        public CommandState state
        {
            get { return m_state; }
        }

        /// <summary>
        /// Revit-side command to invoke next; changeBranch sets it to CreateSimilar just before
        /// switching the state to SendCommand.
        /// </summary>
        public InvokableCommand command { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Each raise_ helper copies the delegate into a local before the null test, so a handler
        /// removed between the test and the call cannot lead to invoking null.
        /// </summary>
        protected void raise_stateChanged(object sender, EventArgs e)
        {
            EventHandler handler = stateChanged;
            if (handler != null)
                handler(sender, e);
        }

        protected void raise_onPostOperation(object sender, EventArgs e)
        {
            EventHandler handler = onPostOperation;
            if (handler != null)
                handler(sender, e);
        }

        protected virtual void raise_LifeSpanStarted(object sender, EventArgs e)
        {
            EventHandler handler = LifeSpanStarted;
            if (handler != null)
                handler(sender, e);
        }

        protected virtual void raise_LifeSpanEnded(object sender, EventArgs e)
        {
            EventHandler handler = LifeSpanEnded;
            if (handler != null)
                handler(sender, e);
        }

        protected static void raise_newPostCommandStarted(object sender, ILifeSpanBounded postCommand)
        {
            EventHandler<ILifeSpanBounded> handler = newPostCommandStarted;
            if (handler != null)
                handler(sender, postCommand);
        }

        /// <summary>
        /// Empty virtual hooks; the base does nothing, and subclasses override them only when they
        /// need an extra step.
        /// </summary>
        protected virtual void prePostOperation()
        {
        }

        protected virtual void initialOperation()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The new state is always stored, but stateChanged fires only when it differs, e.g.
        /// SendCommand set twice raises once. Entering WaitExternalEvent resets the wait counter
        /// even if the state was already WaitExternalEvent.
        /// </summary>
        protected void setState(CommandState state)
        {
            bool changed = m_state != state;
            m_state = state;

            if (changed)
            {
                raise_stateChanged(this, EventArgs.Empty);
            }
            if (m_state == CommandState.WaitExternalEvent)
            {
                m_waitExternalEventCount = 0;
            }
        }

        #endregion
    }

    public partial class CRevDrawArrayInstLine : CRevPostCommand
    {
        /// <summary>
        /// Reference to created Element.
        /// </summary>
        Element m_tempCreatedElem;

        #region Implementation of virtual members

        public override string transactionName
        {
            get
            {
                // When no name was assigned, falls back to the localized text from CRevString with
                // the given default wording.
                return m_transactionName ?? CRevString.localStr(46810, "Product array installation");
            }
            set { m_transactionName = value; }
        }

        protected override bool deleteTemporaryObj()
        {
            // Deletes the temporary element by its id and reports success; m_tempCreatedElem must
            // have been set before this is called.
            m_document.Delete(m_tempCreatedElem.Id);
            return true;
        }

        #endregion

    }

    #region CRevDrawLineBasedFamily

    /// <summary>
    /// Represent IExternal command class for a Line Based(Conduits and Electrical) powers components.
    /// </summary>
    public partial class CRevDrawLineBasedFamily : CRevPostCommand
    {

        #region Fields

        protected Element m_tempCreatedElem;
        protected CRevProduct m_product;

        #endregion


        #region Implementation Of Virtual Members

        public override string transactionName
        {
            // Returns exactly what was assigned, possibly null, with no default name.
            get { return m_transactionName; }
            set { m_transactionName = value; }
        }


        #endregion
    }

    #endregion

    #region CRevDrawCurve
    public partial class CRevDrawCurve : CRevPostCommand
    {
        #region Fields

        public long originalRefId { get; set; }

        CRevCurveElement m_tempCreatedElem;
        CRevCurveElement m_tempCreatedPickSizeElem;

        CRevCurveElement m_refCurve;
        CRevCurveElement m_newSizeRefCurve;

        BuiltInCategory m_curveCat;

        XYZ m_startingPoint;

        CRevConnector m_startConn;

        Action<RevitCommandId> m_postCommand;

        ToolWindow m_toolWnd;

        bool m_atohRequested;
        DrawStartMode m_drawStartMode;
        private CRevElement m_fitting;
        private CRevInstallFitting m_fittingInstaller;
        private CRevCurveElement m_continueCurve;
        private bool m_tapsInUse;
        private CRevToolBarVM m_toolVm;
        /// <summary>
        /// Set together with m_installedFittingPartType by the install*Fitting handlers.
        /// </summary>
        private bool m_fittingRequested;
        PartType m_installedFittingPartType;
        bool m_pickSizeRequested;
        bool m_selectReferenceRequested;

        /// <summary>
        /// Screen position that OnMouseMoveExt pins the cursor to; X and Y are truncated to int.
        /// </summary>
        XYZ m_mousePos;

        MouseKeyboardActivityMonitor.MouseHookListener m_mouseListener;
        System.Windows.Threading.DispatcherTimer m_mHooktimer;
        System.Timers.Timer m_timer;
        #endregion
        private bool m_allowTempCurveDelete;

        private DimensionData m_newSize;
        bool m_optionsRequested;
        /// <summary>
        /// Cleared whenever the updater reports a new curve; while true, canAtohRequest and
        /// canCmdExec return false.
        /// </summary>
        bool m_preventFittingAndAtoH;
        /// <summary>
        /// Curve a branch change works on; set from the start curve and by saveAndSelectCurve,
        /// cleared on each new curve, after which changeBranch falls back to getLastAddedCurve.
        /// </summary>
        private CRevCurveElement m_createSimilarCurve;


        #region Public Methods

        /// <summary>
        /// Returns the origin of an unconnected connector of the fitting.
        /// </summary>
        public XYZ fittingStartPoint(CRevElement fitting)
        {
            XYZ startPoint = null;
            CRevConnectorSet unconnectedConnectors = null;

            // With exactly two main connectors, connector 1 is preferred over connector 0; e.g. an
            // elbow joined only at connector 0 yields connector 1's origin. If both are joined, or
            // the count is not two, the first unconnected end connector is used.
            if (fitting.mainConnectors().size == 2)
            {
                if (!fitting.mainConnectors().connectorAt(1).connector.IsConnected)
                {
                    startPoint = fitting.mainConnectors().connectorAt(1).connector.Origin;
                }
                else if (!fitting.mainConnectors().connectorAt(0).connector.IsConnected)
                {
                    startPoint = fitting.mainConnectors().connectorAt(0).connector.Origin;
                }
                else
                {
                    unconnectedConnectors = fitting.endConnectors.connectorsByConnectionState(CRevConnectionState.UnConnected);
                    startPoint = unconnectedConnectors.op_Subscript(0).Origin;
                }
            }
            else
            {
                unconnectedConnectors = fitting.endConnectors.connectorsByConnectionState(CRevConnectionState.UnConnected);
                startPoint = unconnectedConnectors.op_Subscript(0).Origin;
            }

            return startPoint;
        }

        #endregion

        #region Implementation of virtual members

        public override string transactionName
        {
            get { return m_transactionName; }
            set { m_transactionName = value; }
        }

        #endregion

        #region Protected Methods

        protected void initForStartPoint(UIApplication uiApp, CRevCurveElement refCurve, CRevCurveUpdater updater, XYZ startPoint)
        {
            CRevDocument document = null;

            m_optionsRequested = false;

            // Clearing the name makes transactionName return null, since this class has no
            // default.
            m_transactionName = null;
            m_tempCreatedElem = null;
            m_refCurve = null;
            m_curveCat = updater.curveCategory;

            m_drawStartMode = DrawStartMode.FromPoint;
            m_preventFittingAndAtoH = false;

            //Set up hook listener for move event of mouse.
            m_mouseListener = new MouseKeyboardActivityMonitor.MouseHookListener(new MouseKeyboardActivityMonitor.WinApi.GlobalHooker());
            m_mHooktimer = new System.Windows.Threading.DispatcherTimer();
            // Mouse moves from the hook go to OnMouseMoveExt, timer ticks to OnTick, and curves
            // reported by the updater to OnnewCurveDetected.
            m_mouseListener.MouseMoveExt += new EventHandler<MouseKeyboardActivityMonitor.MouseEventExtArgs>(OnMouseMoveExt);
            m_mHooktimer.Tick += OnTick;
            updater.newCurveDetected += OnnewCurveDetected;

            // Must run after m_curveCat is set, because whether taps count depends on the curve
            // category.
            checkBranchType(refCurve);

            // The passed curve becomes both the temporary element and the create-similar source,
            // while m_refCurve stays null.
            m_tempCreatedElem = refCurve;
            m_createSimilarCurve = refCurve;
            m_startingPoint = startPoint;

            document = CRevDocument.get(m_document);
            document.virtualData.virtualDbNeededOutOfCommandScope = true;
            m_allowTempCurveDelete = true;
        }

        /// <summary>
        /// Toolbar handler: a parameter whose text is "1" selects changeTap, anything else
        /// changeTee. The work is handed to the add-in's task manager as a GenericTask tagged with
        /// a fresh Guid, which changeTap and changeTee ignore. Esc is sent to Revit both before and
        /// after focusing it.
        /// </summary>
        private void changeBranchType(object param)
        {
            GenericTask<Guid> changeTask = null;
            Guid testGuid = Guid.NewGuid();

            changeTask = null;
            if (param.ToString().Equals("1"))
            {
                changeTask = new GenericTask<Guid>(testGuid, changeTap);
            }
            else
            {
                changeTask = new GenericTask<Guid>(testGuid, changeTee);
            }

            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(changeTask);
            CRevUtil.sendEscToRevit();

            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
        /// Each install*Fitting handler records that a fitting was requested and its part type
        /// (here Wye; N gives Pants, S Offset, X Cross, T Tee, B Elbow), then focuses Revit and
        /// sends Esc twice; the handler itself installs nothing.
        /// </summary>
        private void installYFitting(object param)
        {
            m_fittingRequested = true;
            m_installedFittingPartType = PartType.Wye;

            CRevUtil.setFocusToRevit();

            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();

        }

        private void installNFitting(object param)
        {
            m_fittingRequested = true;
            m_installedFittingPartType = PartType.Pants;

            CRevUtil.setFocusToRevit();

            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();
        }

        private void installSFitting(object param)
        {
            m_fittingRequested = true;
            m_installedFittingPartType = PartType.Offset;

            CRevUtil.setFocusToRevit();

            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();

        }

        private void installXFitting(object param)
        {
            m_fittingRequested = true;

            m_installedFittingPartType = PartType.Cross;

            CRevUtil.setFocusToRevit();

            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();

        }

        private void installTFitting(object param)
        {
            m_fittingRequested = true;

            m_installedFittingPartType = PartType.Tee;

            CRevUtil.setFocusToRevit();

            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();
        }

        private void installBFitting(object param)
        {
            m_fittingRequested = true;

            m_installedFittingPartType = PartType.Elbow;

            CRevUtil.setFocusToRevit();

            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
        /// Runs as the task behind changeTap and changeTee. It picks the curve to edit, sets the
        /// preferred junction of its curve type inside one named transaction, then hands off to
        /// Create Similar through the command state.
        /// </summary>
        private void changeBranch(PreferredJunctionType junctionType)
        {
            CRevCurveElement refCurve;
            Transaction transaction = null;

            CRevMCEnvironmentManager environmentManager = null;

            string transactionName;

            CRevCurveElement lastAddedCurve = null;
            List<BuiltInCategory> paramsToBeUpdated = null;

            refCurve = null;
            transactionName = null;
            lastAddedCurve = null;
             CRevCurveUpdater curveModelUpdate = null;

            CRevMCEnvironmentManager envManager = new CRevMCEnvironmentManager(m_document);

            try
            {
                environmentManager = envManager;
                environmentManager.setLanguage();
                paramsToBeUpdated = new List<BuiltInCategory>() { m_curveCat };
                curveModelUpdate = (CRevCurveUpdater)m_dModelUpdater;
                refCurve = null;
                transactionName = string.Empty;

                // Tap also sets m_tapsInUse; any other junction type is treated as a tee and
                // clears it.
                if (junctionType == PreferredJunctionType.Tap)
                {
                    transactionName = CRevString.localStr(66712, "Change tap");
                    m_tapsInUse = true;
    
                }
                else
                {
                    transactionName = CRevString.localStr(66714, "Change tee");
                    m_tapsInUse = false;
                }

                // The explicit bool conversion on the curve wrapper serves as its presence test;
                // the remembered curve wins while it is still valid, otherwise the newest suitable
                // curve from getLastAddedCurve is used.
                if((bool)m_createSimilarCurve && m_createSimilarCurve.isValid)
                {
                    refCurve = m_createSimilarCurve;
                }
                else
                {
                    lastAddedCurve = getLastAddedCurve();
                    if((bool)lastAddedCurve)
                    refCurve = lastAddedCurve;
                }

                
                Transaction trans = new Transaction(m_document, transactionName);

                try
                {
                    transaction = trans;
                    transaction.Start();
                    refCurve.curveType.junctionType = junctionType;
                    saveAndSelectCurve(refCurve);
                    transaction.Commit();
                    refCurve.refresh();
                    // command is set before setState, because stateChanged subscribers are called
                    // at once and see the new state together with the command.
                    command = InvokableCommand.CreateSimilar ;
                    setState(CommandState.SendCommand);
                    environmentManager.finishOperation();

                }
                finally
                {
                    // The transaction is disposed in its own finally and the environment manager
                    // in the outer one, so both are released even when Start or Commit throws.
                    if (transaction != null)
                        transaction.Dispose();
                }
               
                return;
            }
            finally
            {
                if (environmentManager != null)
                    ((CRevMCEnvironmentManager)environmentManager).Dispose();
            }

        }

        private void changeTap(global::Autodesk.Revit.UI.UIDocument uiDoc, Guid test)
        {
            changeBranch(PreferredJunctionType.Tap);
        }

        private void changeTee(global::Autodesk.Revit.UI.UIDocument uiDoc, Guid test)
        {
            changeBranch(PreferredJunctionType.Tee);
        }

        /// <summary>
        /// Gates the angle-to-horizontal request. It is refused when no Revit command id is
        /// registered, when the current or last added curve is a flexible duct or pipe, while
        /// m_preventFittingAndAtoH is set, or when the updater has neither a reference curve nor a
        /// last added curve with open connectors; e.g. right after drawing a flex pipe it returns
        /// false.
        /// </summary>
        private bool canAtohRequest(object param)
        {
            if(CRevAngleToHorizontal.revitCommandId == null)
            return false;

            if (m_curveCat == BuiltInCategory.OST_FlexDuctCurves || m_curveCat == BuiltInCategory.OST_FlexPipeCurves)
                return false;

            CRevCurveUpdater updateModel = m_dModelUpdater as CRevCurveUpdater;

            if (updateModel == null)
                return false;

            if (updateModel.lastAddedCurveCategory == BuiltInCategory.OST_FlexDuctCurves || updateModel.lastAddedCurveCategory == BuiltInCategory.OST_FlexPipeCurves)
                return false;

            if (m_preventFittingAndAtoH == true)
                return false;

            if (updateModel.referenceCurve == null && updateModel.lastAddedCurveWithOpenConns == null)
                return false;

            return true;
        }

        /// <summary>
        /// Same flex and prevent checks as canAtohRequest, but without the command id test, and a
        /// reference curve alone is not enough: a last added curve with open connectors is
        /// required.
        /// </summary>
        bool canCmdExec(object param)
        {

            CRevCurveUpdater updateModel = m_dModelUpdater as CRevCurveUpdater;

            if (updateModel == null)
                return false;

            if (m_curveCat == BuiltInCategory.OST_FlexDuctCurves || m_curveCat == BuiltInCategory.OST_FlexPipeCurves)
                return false;

            if (updateModel.lastAddedCurveCategory == BuiltInCategory.OST_FlexDuctCurves || updateModel.lastAddedCurveCategory == BuiltInCategory.OST_FlexPipeCurves)
                return false;

            if (m_preventFittingAndAtoH == true)
                return false;

            if (updateModel.lastAddedCurveWithOpenConns == null)
                return false;

            return true;
        }

        /// <summary>
        /// Only the updater presence and the two flex-category checks apply, so the riser action
        /// stays available while m_preventFittingAndAtoH is set or no curve has open connectors.
        /// </summary>
        bool canRiserExec(object param)
        {

            CRevCurveUpdater updateModel = m_dModelUpdater as CRevCurveUpdater;

            if (updateModel == null)
                return false;

            if (m_curveCat == BuiltInCategory.OST_FlexDuctCurves || m_curveCat == BuiltInCategory.OST_FlexPipeCurves)
                return false;

            if (updateModel.lastAddedCurveCategory == BuiltInCategory.OST_FlexDuctCurves || updateModel.lastAddedCurveCategory == BuiltInCategory.OST_FlexPipeCurves)
                return false;

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Global hook handler: every mouse move puts the cursor back at m_mousePos and marks the
        /// event handled, holding the pointer in place while the hook runs.
        /// </summary>
        void OnMouseMoveExt(object sender, MouseKeyboardActivityMonitor.MouseEventExtArgs e)
        {
            int x = (int)m_mousePos.X;
            int y = (int)m_mousePos.Y;
            Module1.SetCursorPos(x, y);

            e.Handled = true;
        }

        /// <summary>
        /// Taps count only for ducts and pipes: a flex duct whose type prefers taps still leaves
        /// m_tapsInUse false, and so does a null refCurve.
        /// </summary>
        void checkBranchType(CRevCurveElement refCurve)
        {
            m_tapsInUse = false;

            if (m_curveCat == BuiltInCategory.OST_DuctCurves || m_curveCat == BuiltInCategory.OST_PipeCurves)
            {
                if ((bool)refCurve && refCurve.curveType.junctionType == PreferredJunctionType.Tap)
                {
                    m_tapsInUse = true;
                }
            }
        }

        void OnnewCurveDetected(object sender, EventArgs e)
        {
            // Requerying makes WPF re-evaluate the can* predicates against the new curve; clearing
            // m_createSimilarCurve makes the next changeBranch use getLastAddedCurve.
            CommandManager.InvalidateRequerySuggested();
            m_preventFittingAndAtoH = false;
            m_createSimilarCurve = null;
        }

        void saveAndSelectCurve(CRevCurveElement curve)
        {  
            m_uiDocument.Selection.SetSelection(curve.element);
            // The selected curve becomes the source for the next branch change.
            m_createSimilarCurve = curve;
        }   
        
        /// <summary>
        /// Walks the updater's last added ids in order, skipping ids with no element, non-curves
        /// and curves created by a Revit split. It stops at the first curve whose connector nearest
        /// its end point is unconnected, else the last curve seen is used. E.g. ids [wall, duct
        /// joined at both ends, duct open at its end] give the second duct; without that duct, the
        /// first. An invalid result becomes null.
        /// </summary>
        private CRevCurveElement getLastAddedCurve()
        {
            CRevCurveElement lastAddedCurveWithOpenConnector;
            CRevDetailedElement lastAddedElement;
            CRevCurveElement lastAddedCurve;
            CRevConnector connector;
            Element element;

            ElementId lastAddedElementId;

            CRevCurveUpdater curveModelUpdate = null;
            lastAddedCurveWithOpenConnector = null;
            CRevCurveElement lastCurve;
            bool addToSplit = false;

            lastAddedElement = null;
            element = null;
            lastAddedCurve = null;
            connector = null;
            curveModelUpdate = (CRevCurveUpdater)m_dModelUpdater;

            lastAddedCurveWithOpenConnector = null;
            lastCurve = null;
            addToSplit = false;

            foreach (ElementId currentElementId in curveModelUpdate.lastAddedElementIds)
            {
                lastAddedElementId = currentElementId;

                element = m_document.GetElement(lastAddedElementId);

                if (element == null)
                    continue;

                lastAddedElement = CRevElementFactory.instance.createDetailedElement(element);
                if (!lastAddedElement.isCurve())
                    continue;

                if (curveModelUpdate.isCurveAddedByRevitSplit(lastAddedElement, ref addToSplit))
                    continue;

                lastAddedCurve = (CRevCurveElement)lastAddedElement;

                lastCurve = lastAddedCurve;

                // A curve with no open connector is still kept as lastCurve for the fallback.
                if (!lastAddedElement.endConnectors.hasOpenConnector())
                    continue;

                connector = lastAddedElement.endConnectors.nearestConnector(lastAddedCurve.endPoint);

                if(!(bool)connector)
                    continue;

                if (!connector.connector.IsConnected)
                {
                    lastAddedCurveWithOpenConnector = lastAddedCurve;
                    break;
                }
            }

            if (lastAddedCurveWithOpenConnector == null)
            {
                lastAddedCurveWithOpenConnector = lastCurve;
            }

            if ((bool)lastAddedCurveWithOpenConnector)
            {
                if (!lastAddedCurveWithOpenConnector.isValid)
                {
                    return (null);
                }
            }


            return lastAddedCurveWithOpenConnector;
        }


        #endregion

    }

    #endregion

    /// <summary>
    /// Command to handle logic after creating a new symbol from AngleToHorizontal-dialog
    /// </summary>
    public class CRevPostCreateSimilar : CRevPostCommand
    {
        public CRevPostCreateSimilar(UIApplication uiApp) : base(uiApp)
        {

        }
        /// <summary>
        /// Always reports an empty name and stores an empty string whatever value is assigned.
        /// </summary>
        public override string transactionName
        {
            set
            {
                m_transactionName = string.Empty;
            }

            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// No temporary object is needed, so create and delete both report success and
        /// postOperation does nothing.
        /// </summary>
        protected override bool createTemporaryObj()
        {
            return true;
        }

        protected override bool deleteTemporaryObj()
        {
            return true;
        }

        protected override void postOperation()
        {
        }

    }
}
