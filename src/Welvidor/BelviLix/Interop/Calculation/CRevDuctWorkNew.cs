/*
 * Duct-network calculation wrapper built on CRevPartWorkNew. It holds user flags and native
 * pointers to the calculation network and its sizing, balancing and pressure-drop options; the
 * constructor sets every pointer to null and other code assigns them later. showNetworkResults
 * stores result options, opens a transaction group, colours elements from a walk of the native
 * network, opens the report dialog for the chosen result type, monitors the report window and then
 * ends the groups. Other methods prune the element dictionary and neighbour connectors before
 * calculation, or write results back as Revit parameters through the document range. Dispose
 * releases the native data before base disposal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Communication;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctWorkNew : CRevPartWorkNew, IRevCalculationNetworkPartProperties
    {
        /// <summary>
        /// Size limits exposed through maxHeight and maxWidth; stored as short, so they cannot hold
        /// values above 32767.
        /// </summary>
        private short m_maxHeight;
        private short m_maxWidth;
        private bool m_isSoundCalculation;
        /// <summary>
        /// When set, showNetworkResults asks for report flags 2|4 instead of 1 for result type 1.
        /// </summary>
        private bool m_isFlowAnalysis;
        private bool m_isPressureDropCalculation;
        private bool m_isProductSearchNetwork;
        private List<CRevDetailedElement> m_pinnedElements;
        /// <summary>
        /// Outcome of a sizing run, exposed through sizingResult; nothing in this part of the class
        /// reads it.
        /// </summary>
        private CRevOperationResult m_sizingResult;
        private bool m_productSelectionNeeded;
        /// <summary>
        /// Native calculation network. It is null until set elsewhere, and calculationNetwork
        /// returns it as is. showFatalErrors, showNetworkResults, applyElementHighlights, getPart
        /// and findSuitableProducts pass it to Module1 calls, sometimes cast to CMrvXwpNetwork*.
        /// </summary>
        unsafe private CMrvDwpNetwork* m_mrvNetwork;
        /// <summary>
        /// Set by removeExternalNeighbourConnectors to the Revit id of the outside element whose
        /// connector was detached from a part of category -2008000.
        /// </summary>
        private ElementId m_branchFittingID;
        /// <summary>
        /// Native sizing options. A null value makes updateErrorsAndWarnings run even when the
        /// caller asks to skip it.
        /// </summary>
        unsafe private CMrvDuctSizingOptions* m_ductSizingOptions;
        unsafe private CMrvDuctBalancingOptions* m_balancingOptions;
        unsafe private CMrvBalancingMethod* m_balancingMethod;
        private Dictionary<string, Dictionary<int, int>> m_ductMinSizes;
        private Dictionary<int, VAVZones> m_vavZones;
        /// <summary>
        /// Set to null in the constructor and not filled in this part of the class.
        /// </summary>
        private Dictionary<string, ElementId> m_insulationTypes;
        public short maxHeight
        {
            get
            {
                short result;
                result = this.m_maxHeight;
                return result;
            }
            set
            {
                this.m_maxHeight = value;
            }
        }
        public short maxWidth
        {
            get
            {
                short result;
                result = this.m_maxWidth;
                return result;
            }
            set
            {
                this.m_maxWidth = value;
            }
        }
        /// <summary>
        /// The MarshalAs U1 attributes marshal the bool as a single byte to native callers; the
        /// same pattern is used on every bool accessor in this class.
        /// </summary>
        public bool isSoundCalculation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                result = this.m_isSoundCalculation;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_isSoundCalculation = value;
            }
        }
        public bool isFlowAnalysis
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                result = this.m_isFlowAnalysis;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_isFlowAnalysis = value;
            }
        }
        public bool isPressureDropCalculation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                result = this.m_isPressureDropCalculation;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_isPressureDropCalculation = value;
            }
        }
        public bool isProductSearchNetwork
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                result = this.m_isProductSearchNetwork;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_isProductSearchNetwork = value;
            }
        }
        /// <summary>
        /// Getter and setter hand out and replace the list reference itself; callers that add to
        /// the returned list change this object's state.
        /// </summary>
        public List<CRevDetailedElement> pinnedElements
        {
            get
            {
                List<CRevDetailedElement> result;
                result = this.m_pinnedElements;
                return result;
            }
            set
            {
                this.m_pinnedElements = value;
            }
        }
        /// <summary>
        /// The try/finally with the constructed flag means that if any assignment below throws, the
        /// base class is disposed before the exception leaves the constructor. After a normal run
        /// every native pointer is null, every flag is false and the state is NetworkOk.
        /// </summary>
        unsafe public CRevDuctWorkNew(Autodesk.Revit.DB.Document activeDoc, CRevNetworkNew obj) : base(activeDoc, obj)
        {
            bool constructed;
            constructed = false;
            try
            {
                this.m_mrvNetwork = default(CMrvDwpNetwork*);
                this.m_branchFittingID = null;
                this.m_networkState = NetworkStatesNew.NetworkOk;
                this.m_balancingOptions = default(CMrvDuctBalancingOptions*);
                this.m_ductSizingOptions = default(CMrvDuctSizingOptions*);
                this.productSelectionNeeded = false;
                this.isSoundCalculation = false;
                this.m_balancingMethod = default(CMrvBalancingMethod*);
                this.isFlowAnalysis = false;
                this.m_pressureDropOptions = default(CMrvPressureDropOptions*);
                this.isPressureDropCalculation = false;
                this.calcThisProjectOnly = false;
                this.m_insulationTypes = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    // Runs only on the failure path, so a half-built object does not keep base
                    // resources.
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// The setter stores the pointer value it is given; this accessor neither allocates nor
        /// frees the options.
        /// </summary>
        unsafe public CMrvDuctSizingOptions* ductSizingOptions
        {
            get
            {
                CMrvDuctSizingOptions* result;
                result = this.m_ductSizingOptions;
                return result;
            }
            set
            {
                this.m_ductSizingOptions = value;
            }
        }
        unsafe public CMrvDuctBalancingOptions* balancingOptions
        {
            get
            {
                CMrvDuctBalancingOptions* result;
                result = this.m_balancingOptions;
                return result;
            }
            set
            {
                this.m_balancingOptions = value;
            }
        }
        unsafe public CMrvPressureDropOptions* pressureDropOptions
        {
            get
            {
                CMrvPressureDropOptions* result;
                result = this.m_pressureDropOptions;
                return result;
            }
            set
            {
                this.m_pressureDropOptions = value;
            }
        }
        public CRevOperationResult sizingResult
        {
            get
            {
                CRevOperationResult result;
                result = this.m_sizingResult;
                return result;
            }
            set
            {
                this.m_sizingResult = value;
            }
        }
        public bool productSelectionNeeded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                result = this.m_productSelectionNeeded;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_productSelectionNeeded = value;
            }
        }
        /// <summary>
        /// Uses a localised transaction title and returns whatever setBalaAndSoundParameters
        /// returns, so balancing and sound updates are written in one document-range execution.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool balance()
        {
            string transactionText;
            bool result;
            transactionText = (string)null;
            transactionText = CRevString.localStr(22208, "Balancing");
            result = this.setBalaAndSoundParameters(transactionText);
            return result;
        }
        /// <summary>
        /// Returns true only when getProduct succeeds and the product is a CRevDuctComponent. If
        /// getProduct succeeds but the product is of another type, the as-cast leaves product null
        /// and false is returned. If getProduct fails, product is left as the caller passed it.
        /// getProduct may update element either way.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool getDuctComponent(ObjectId objId, ref CRevProductElement element, ref CRevDuctComponent product)
        {
            CRevProduct revProduct;
            revProduct = null;
            if (this.getProduct(objId, ref element, ref revProduct))
            {
                product = (revProduct as CRevDuctComponent);
                if (product != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Looks the element up in m_revElemDict by its Revit ObjectId and returns null if the
        /// element is not part of this network. The cast throws InvalidCastException if the stored
        /// entry is not a CRevCurveElement.
        /// </summary>
        public CRevCurveElement duct(Autodesk.Revit.DB.Element elem)
        {
            CRevCurveElement result;
            ObjectId objId;
            objId = elem.GetObjectId(ObjectIdScope.Revit);
            if (this.m_revElemDict.ContainsKey(objId))
            {
                CRevCurveElement part;
                part = (CRevCurveElement)this.m_revElemDict[objId];
                GC.KeepAlive(this);
                result = part;
            }
            else
            {
                GC.KeepAlive(this);
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Returns true only when Module1.bcfc reports true for the network; in that case
        /// Module1.bcfb is called with the add-in window handle as owner. Otherwise nothing is
        /// shown.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public override bool showFatalErrors()
        {
            bool result;
            if (Module1.bcfc((CMrvXwpNetwork*)this.m_mrvNetwork))
            {
                IntPtr windowHandle;
                windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                Module1.bcfb((CMrvXwpNetwork*)this.m_mrvNetwork, (HWND__*)windowHandle.ToPointer());
                GC.KeepAlive(this);
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Shows results for resultType 0 to 4 in a native report dialog, then keeps the report
        /// window monitored until startReportWindowMonitoring returns. Every exit after the
        /// transaction group starts calls endTransactionGroups, so highlight colours are not left
        /// in an open group.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public override bool showNetworkResults(UIApplication uiApp, int resultType, [MarshalAs(UnmanagedType.U1)] bool hlightIndexRoute, [MarshalAs(UnmanagedType.U1)] bool warningsOnly)
        {
            bool result;
            CRevReportWindowManager manager;
            UIDocument activeUIDocument;
            short reportFlags;
            Autodesk.Revit.DB.ElementSet set;
            manager = null;
            GenericTask<ElementId> task;
            task = null;
            bool found;
            CRevNetworkResultOptions options;
            // Stored before applyElementHighlights runs, because that method reads resultType and
            // highLightIndexRoute from m_resultOptions.
            options = new CRevNetworkResultOptions(hlightIndexRoute, resultType);
            this.m_resultOptions = options;
            activeUIDocument = uiApp.ActiveUIDocument;
            set = activeUIDocument.Selection.SelectionElementSet(activeUIDocument.Document);
            // Zooms to the user's current selection only when something is selected; an empty
            // selection leaves the view as it is.
            if (set.Size > 0)
            {
                CRevZoomManager.showElements(activeUIDocument, set, false);
            }
            // Temporary highlight colours are made inside this group, which endTransactionGroups
            // closes on every path below.
            this.m_trGroup = new MultiTransactionGroup(this.documentRange, "Highlight colors");
            this.m_trGroup.Start();
            // Result type 0 and 3 get no element colouring; 1, 2 and 4 do.
            if (resultType == 1 || resultType == 2 || resultType == 4)
            {
                this.applyElementHighlights();
            }
            // In warnings-only mode Module1.bcnx is used whatever resultType is. If it returns
            // false, the method ends the groups and returns false without opening a report window.
            if (warningsOnly)
            {
                IntPtr windowHandle;
                windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                if (!Module1.bcnx((HWND__*)windowHandle.ToPointer(), this.m_mrvNetwork))
                {
                    this.endTransactionGroups();
                    GC.KeepAlive(this);
                    return false;
                }
            }
            else
            {
                // Any resultType outside 0 to 4 opens no dialog here but still reaches the
                // report-window monitoring below.
                switch (resultType)
                {
                    case 0:
                    {
                        IntPtr windowHandle;
                        windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!Module1.bcnw((HWND__*)windowHandle.ToPointer(), this.m_mrvNetwork, true))
                        {
                            this.endTransactionGroups();
                            return false;
                        }
                        break;
                    }
                    case 1:
                    {
                        // Report flags for type 1: 1 normally; with isFlowAnalysis the value
                        // becomes 2|4 = 6. Type 4 calls the same Module1.bcnv with flags 0.
                        reportFlags = 1;
                        if (this.isFlowAnalysis)
                        {
                            reportFlags = 2;
                            reportFlags = (short)(reportFlags | 4);
                        }
                        IntPtr windowHandle;
                        windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!Module1.bcnv((HWND__*)windowHandle.ToPointer(), this.m_mrvNetwork, true, reportFlags))
                        {
                            this.endTransactionGroups();
                            return false;
                        }
                        break;
                    }
                    case 2:
                    {
                        IntPtr windowHandle;
                        windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!Module1.bcnu((HWND__*)windowHandle.ToPointer(), this.m_mrvNetwork, true, 0))
                        {
                            this.endTransactionGroups();
                            return false;
                        }
                        break;
                    }
                    case 3:
                    {
                        IntPtr windowHandle;
                        windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!Module1.bcnt((HWND__*)windowHandle.ToPointer(), this.m_mrvNetwork))
                        {
                            this.endTransactionGroups();
                            return false;
                        }
                        break;
                    }
                    case 4:
                    {
                        IntPtr windowHandle;
                        windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!Module1.bcnv((HWND__*)windowHandle.ToPointer(), this.m_mrvNetwork, true, 0))
                        {
                            this.endTransactionGroups();
                            return false;
                        }
                        break;
                    }
                }
            }
            // The manager resolves element ids through m_elemIdManager and reports project changes
            // back to this object through the two handlers.
            manager = new CRevReportWindowManager(uiApp);
            manager.elementMapper = this.m_elemIdManager;
            manager.projectChanging += new EventHandler<Autodesk.Revit.DB.Document>(this.projectChangingByReportWindow);
            manager.projectChanged += new EventHandler(this.projectChangedByReportWindow);
            found = manager.startReportWindowMonitoring(this);
            // Module1.bcns runs after monitoring finishes and before the transaction groups are
            // closed.
            Module1.bcns();
            this.endTransactionGroups();
            activeUIDocument = uiApp.ActiveUIDocument;
            // Only the first of the last highlighted ids is shown, and it goes through the add-in
            // task manager rather than being shown from here directly.
            if (manager.lastHighlightedElementIds != null && manager.lastHighlightedElementIds.Count > 0)
            {
                task = new GenericTask<ElementId>(manager.lastHighlightedElementIds[0], new Action<UIDocument, ElementId>(this.showElement));
                GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            }
            activeUIDocument.Selection.ClearSelection();
            // When monitoring reports found, the result is true. Otherwise the result equals
            // warningsOnly, so warnings mode still returns true after a successful bcnx even when
            // monitoring reports false.
            if (found)
            {
                GC.KeepAlive(this);
                result = true;
            }
            else
            {
                result = warningsOnly;
            }
            return result;
        }
        /// <summary>
        /// Raw pointer getter; null until the network has been created. The caller does not take
        /// ownership.
        /// </summary>
        unsafe public CMrvDwpNetwork* calculationNetwork()
        {
            CMrvDwpNetwork* result;
            result = this.m_mrvNetwork;
            return result;
        }
        public override NetworkStatesNew createCalculationNetwork()
        {
            NetworkStatesNew result;
            result = this.createDuctCalculationNetwork();
            return result;
        }
        /// <summary>
        /// Walks the network parts and handles HVAC neighbours whose owner is not in this network.
        /// Parts of category -2008010 are removed from the dictionary. For a part of category
        /// -2008000, the outside owner's id goes to m_branchFittingID and that one connector is
        /// detached, after which the method returns, so at most one such connector is handled per
        /// call. Outside neighbours of other categories are left untouched.
        /// </summary>
        public override void removeExternalNeighbourConnectors()
        {
            CRevDetailedElement part;
            int index;
            List<CRevDetailedElement> items;
            part = null;
            items = this.revElements;
            for (index = 0; index < items.Count; index++)
            {
                part = items[index];
                // The bool conversion of CRevDetailedElement skips parts that do not convert to
                // true.
                if (!(bool)part)
                {
                    continue;
                }
                foreach (CRevConnector neighbour in part.endNeighbours.connectorsByDomain(Domain.DomainHvac))
                {
                    if (this.containsElement(neighbour.connector.Owner))
                    {
                        continue;
                    }
                    // A part in this category that has a neighbour outside the network is dropped
                    // from the element dictionary. Setting index to -1 and breaking makes the loop
                    // increment restart the scan at index 0, so the whole list is checked again
                    // after the removal.
                    if (part.category64 == (-2008010))
                    {
                        this.m_revElemDict.Remove(part.element.GetObjectId(ObjectIdScope.Revit));
                        index = (-1);
                        break;
                    }
                    if (part.category64 == (-2008000))
                    {
                        this.m_branchFittingID = neighbour.connector.Owner.Id;
                        part.endNeighbours.removeConnector(neighbour);
                        // Returns at once, so the foreach does not go on over the neighbour set it
                        // has just changed, and no later parts are examined.
                        return;
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Unlike removeExternalNeighbourConnectors, this removes every HVAC neighbour connector
        /// whose owner lies outside the network. It keeps all parts in the dictionary and does not
        /// stop after the first match.
        /// </summary>
        public void remAllIllegalNeighbourConnectors()
        {
            int index;
            CRevDetailedElement part;
            List<CRevDetailedElement> items;
            part = null;
            items = this.revElements;
            for (index = 0; index < items.Count; index++)
            {
                part = items[index];
                if ((bool)part)
                {
                    foreach (CRevConnector neighbour in part.endNeighbours.connectorsByDomain(Domain.DomainHvac))
                    {
                        if (!this.containsElement(neighbour.connector.Owner))
                        {
                            part.endNeighbours.removeConnector(neighbour);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Calls the three-argument overload with a fresh list and throws away the parsed levels.
        /// It returns the same source pointer it received, so callers can chain the call.
        /// </summary>
        unsafe public static CMrvDwpSoundSource* parseSoundData(CMrvDwpSoundSource* source, string soundData)
        {
            List<float> levels;
            levels = new List<float>();
            CRevDuctWorkNew.parseSoundData(source, soundData, levels);
            CMrvDwpSoundSource* result;
            result = source;
            return result;
        }
        /// <summary>
        /// The progress bar runs from 0 to elemCount in steps of 1. setBalaAndSoundParametersDoc
        /// runs inside m_documentRange.Execute under the given transaction text, and the using
        /// block disposes the bar after Execute returns, whether it succeeds or throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool setBalaAndSoundParameters(string transactionText)
        {
            bool result;
            CRevThreadedProgressBar progressBar;
            string workTitle;
            Func<Autodesk.Revit.DB.Document, CRevThreadedProgressBar, bool> action;
            workTitle = string.Empty;
            progressBar = null;
            workTitle = CRevString.localStr(22276, "Updating pressure and sound values:");
            using (CRevThreadedProgressBar newProgressBar = new CRevThreadedProgressBar())
            {
                progressBar = newProgressBar;
                progressBar.start(0, this.elemCount, 1, string.Empty, workTitle, false);
                action = new Func<Autodesk.Revit.DB.Document, CRevThreadedProgressBar, bool>(this.setBalaAndSoundParametersDoc);
                result = this.m_documentRange.Execute(action, progressBar, transactionText);
                GC.KeepAlive(this);
                return result;
            }
        }
        /// <summary>
        /// Instance wrapper that supplies the value from Module1.bbgv(m_virtualQb) and the id
        /// manager to the static overload.
        /// </summary>
        unsafe public List<string> findUnionFamilyIdsByCurve(CRevCurveElement curve)
        {
            List<string> result;
            result = CRevDuctWorkNew.findUnionFamilyIdsByCurve(Module1.bbgv(this.m_virtualQb), curve, this.m_elemIdManager);
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Same pattern as findUnionFamilyIdsByCurve, with the native network added so the static
        /// overload can consult it.
        /// </summary>
        unsafe public List<string> findSuitableProducts(CRevDetailedElement element, CQpd.connectionTypeId defaultConnTypeId, CRevCalculationIdMapping idMapper)
        {
            List<string> result;
            result = CRevDuctWorkNew.findSuitableProducts(Module1.bbgv(this.m_virtualQb), this.m_mrvNetwork, element, defaultConnTypeId, idMapper);
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Converts the Revit-side element to its calculation id through m_elemIdManager, then asks
        /// Module1.bcdq for the native part with that id in m_mrvNetwork. The returned pointer is
        /// used as is, with no check here.
        /// </summary>
        unsafe public CMrvDwp* getPart(CRevDetailedElement revElem)
        {
            CMrvDwp* result;
            CMrvDwp* dwp;
            long mappedId;
            mappedId = this.m_elemIdManager.Mapping(revElem);
            dwp = Module1.bcdq(this.m_mrvNetwork, mappedId);
            GC.KeepAlive(this);
            result = dwp;
            return result;
        }
        /// <summary>
        /// Convenience overload that passes false as the third argument.
        /// </summary>
        unsafe public void setConnectionTypeIdsByProduct(CMrvDwp* dwp, CRevDetailedElement element)
        {
            this.setConnectionTypeIdsByProduct(dwp, element, false);
        }
        /// <summary>
        /// Skipped only when the caller asks to skip and sizing options exist. Example:
        /// skipVentilSizing true with m_ductSizingOptions null still runs the update. When skipped
        /// the method returns false; otherwise it returns the Execute result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public override bool updateErrorsAndWarnings([MarshalAs(UnmanagedType.U1)] bool skipVentilSizing)
        {
            string transactionText;
            bool action;
            Func<Autodesk.Revit.DB.Document, bool> func;
            func = null;
            action = false;
            if (!skipVentilSizing || this.m_ductSizingOptions == null)
            {
                transactionText = CRevString.localStr(76001, "Errors and Warnings");
                func = new Func<Autodesk.Revit.DB.Document, bool>(this.updateErrorsAndWarningsToDoc);
                action = this.m_documentRange.Execute(func, transactionText);
            }
            GC.KeepAlive(this);
            return action;
        }
        /// <summary>
        /// Walks the native parts from Module1.bcpn through Module1.bcpl until null. Parts for
        /// which bcdn is false and either bcnr or bcnq is true are mapped back to Revit elements.
        /// Parts that do not map, or whose element is no longer valid, are skipped.
        /// </summary>
        unsafe protected override void applyElementHighlights()
        {
            CMrvDwp* pwp;
            CRevDetailedElement part;
            List<Autodesk.Revit.DB.Element> indexRouteElements;
            List<Autodesk.Revit.DB.Element> errorElements;
            indexRouteElements = null;
            errorElements = null;
            part = null;
            pwp = Module1.bcpn(this.m_mrvNetwork);
            errorElements = new List<Autodesk.Revit.DB.Element>();
            indexRouteElements = new List<Autodesk.Revit.DB.Element>();
            while (pwp != null)
            {
                if (!Module1.bcdn((CMrvXwp*)pwp) && (Module1.bcnr(pwp) || Module1.bcnq((CMrvXwp*)pwp)))
                {
                    part = this.m_elemIdManager.Element((int)Module1.bcdl((CMrvXwp*)pwp));
                    if (part != null && part.element.IsValidObject)
                    {
                        // && binds tighter than ||, so result type 1 adds every selected part to
                        // the index-route list, while type 4 adds only parts for which bcnr is
                        // true.
                        if (this.m_resultOptions.resultType == 1 || this.m_resultOptions.resultType == 4 && Module1.bcnr(pwp))
                        {
                            indexRouteElements.Add(part.element);
                        }
                        if (Module1.bcnq((CMrvXwp*)pwp))
                        {
                            errorElements.Add(part.element);
                        }
                    }
                }
                pwp = Module1.bcpl(pwp);
            }
            // Green index-route colouring applies only to types 1 and 4 with highLightIndexRoute
            // set. Red error colouring below applies for every type that calls this method.
            if (this.m_resultOptions.resultType == 1 || this.m_resultOptions.resultType == 4)
            {
                if (this.m_resultOptions.highLightIndexRoute == true)
                {
                    ElementsTemporaryGraphicOverride.Create(OverrideType.forFamilyLoad, new Autodesk.Revit.DB.Color(0, 255, 0), this.m_primaryDocument.Application, indexRouteElements);
                }
            }
            ElementsTemporaryGraphicOverride.Create(OverrideType.forFamilyLoad, new Autodesk.Revit.DB.Color(255, 0, 0), this.m_primaryDocument.Application, errorElements);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Turns certain fittings to match the flow. Shapes 3043 and 4041 are checked against the
        /// hand orientation, and 4522 and 4524 against the facing orientation; any other shape
        /// returns false. The result is true only when a flip was made and the flip call reports
        /// success.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool flipAccordingToFlow(CRevProductElement productElement, int shapeNumber)
        {
            bool result;
            CRevElement neighbourElement;
            CRevConnector referenceConnector;
            XYZ connectorDirection, familyAxis;
            familyAxis = null;
            connectorDirection = null;
            neighbourElement = null;
            bool flipsByFacing;
            double maxFlow;
            bool flag;
            CRevConnectorsNeighboursMapping pair;
            pair = null;
            flag = false;
            if (shapeNumber == 3043 || shapeNumber == 4041)
            {
                flag = true;
            }
            flipsByFacing = false;
            if (shapeNumber == 4522 || shapeNumber == 4524)
            {
                flipsByFacing = true;
            }
            if (flag || flipsByFacing)
            {
                referenceConnector = null;
                if (flipsByFacing)
                {
                    // Facing case: needs exactly two end neighbours. The neighbour chosen is the
                    // one at index 0 if its connector is of Curve type, otherwise the one at index
                    // 1. The reference is that neighbour's end connector with the larger flow;
                    // equal flows pick index 1.
                    if (productElement.endNeighbours.size == 2)
                    {
                        neighbourElement = null;
                        if (productElement.endNeighbours.op_Subscript(0).ConnectorType == ConnectorType.Curve)
                        {
                            neighbourElement = new CRevElement(productElement.endNeighbours.op_Subscript(0).Owner);
                        }
                        else
                        {
                            neighbourElement = new CRevElement(productElement.endNeighbours.op_Subscript(1).Owner);
                        }
                        if (neighbourElement.endConnectors.op_Subscript(0).Flow > neighbourElement.endConnectors.op_Subscript(1).Flow)
                        {
                            referenceConnector = new CRevConnector(neighbourElement.endConnectors.op_Subscript(0));
                        }
                        else
                        {
                            referenceConnector = new CRevConnector(neighbourElement.endConnectors.op_Subscript(1));
                        }
                    }
                }
                else
                {
                    // Hand case: takes the product's own end connector with the largest flow.
                    // Because of >=, the last connector on a tie wins. maxFlow starts at 0, so
                    // connectors with negative flow are never chosen, and if none qualifies the
                    // method returns false.
                    maxFlow = 0;
                    foreach (CRevConnector part in productElement.endConnectors)
                    {
                        if (part.connector.Flow >= maxFlow)
                        {
                            maxFlow = part.connector.Flow;
                            referenceConnector = part;
                        }
                    }
                }
                familyAxis = null;
                if (flipsByFacing)
                {
                    familyAxis = productElement.famInstance.FacingOrientation.Normalize();
                }
                else
                {
                    familyAxis = productElement.famInstance.HandOrientation.Normalize();
                }
                if (referenceConnector == null)
                {
                    GC.KeepAlive(this);
                    result = false;
                }
                else
                {
                    // The reference direction is negated and compared with the chosen family axis.
                    // A flip happens only when the angle exceeds pi/2. Example: negated direction
                    // (1,0,0) against axis (-1,0,0) gives an angle of pi, so the element is
                    // flipped; against (0.7,0.7,0) the angle is pi/4 and nothing changes.
                    connectorDirection = referenceConnector.direction;
                    connectorDirection = connectorDirection.Negate();
                    flag = false;
                    if (connectorDirection.AngleTo(familyAxis) > 1.5707963267948966)
                    {
                        if (flipsByFacing)
                        {
                            flag = productElement.famInstance.flipFacing();
                        }
                        else
                        {
                            // Connections are detached before the hand flip and restored
                            // afterwards with connect(pair, false), so the flip does not act on
                            // connected pairs; if disconnectPairs returns null nothing is
                            // reconnected.
                            pair = productElement.disconnectPairs();
                            flag = productElement.famInstance.flipHand();
                            if (pair != null)
                            {
                                productElement.connect(pair, false);
                            }
                        }
                    }
                    GC.KeepAlive(this);
                    result = flag;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Marks the native part with Module1.bcmb(…, 24) when the Revit element cannot be edited.
        /// A null part or an editable element leaves the native data unchanged.
        /// </summary>
        unsafe private void checkPermissionToEdit(CMrvDwp* dwp, CRevElement element)
        {
            if (dwp != null && !element.PermissionToEdit)
            {
                Module1.bcmb((CMrvXwp*)dwp, 24);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Collects the distinct HVAC systems of two kinds of part: ducts with exactly one HVAC end
        /// neighbour, and parts of category -2001140 whose PartTypeQpd is 210. Systems are keyed by
        /// ObjectId so each appears once. The cast throws if a system is not a MechanicalSystem.
        /// </summary>
        private List<Autodesk.Revit.DB.Mechanical.MechanicalSystem> rootPartSystems()
        {
            List<Autodesk.Revit.DB.Mechanical.MechanicalSystem> result;
            Dictionary<ObjectId, Autodesk.Revit.DB.Mechanical.MechanicalSystem> dictionary;
            dictionary = new Dictionary<ObjectId, Autodesk.Revit.DB.Mechanical.MechanicalSystem>();
            foreach (CRevDetailedElement part in this.revElements)
            {
                if (!part.isDuct() && part.category64 != (-2001140))
                {
                    continue;
                }
                if (part.isDuct())
                {
                    if (part.endNeighbours.connectorsByDomain(Domain.DomainHvac).size != 1)
                    {
                        continue;
                    }
                }
                else if (part.PartTypeQpd != 210)
                {
                    continue;
                }
                foreach (Autodesk.Revit.DB.MEPSystem system in part.endConnectors.get_domainSystems(Domain.DomainHvac))
                {
                    ObjectId objectId;
                    objectId = system.GetObjectId(ObjectIdScope.Revit);
                    if (!dictionary.ContainsKey(objectId))
                    {
                        dictionary.Add(objectId, (Autodesk.Revit.DB.Mechanical.MechanicalSystem)system);
                    }
                }
            }
            List<Autodesk.Revit.DB.Mechanical.MechanicalSystem> list;
            list = new List<Autodesk.Revit.DB.Mechanical.MechanicalSystem>();
            list.AddRange(dictionary.Values);
            GC.KeepAlive(this);
            result = list;
            return result;
        }
        /// <summary>
        /// Same de-duplication as rootPartSystems, but over the HVAC systems of every element in
        /// the network without filtering.
        /// </summary>
        private List<Autodesk.Revit.DB.Mechanical.MechanicalSystem> ventSystems()
        {
            List<Autodesk.Revit.DB.Mechanical.MechanicalSystem> result;
            Dictionary<ObjectId, Autodesk.Revit.DB.Mechanical.MechanicalSystem> dictionary;
            dictionary = new Dictionary<ObjectId, Autodesk.Revit.DB.Mechanical.MechanicalSystem>();
            foreach (CRevElement elem in this.revElements)
            {
                foreach (Autodesk.Revit.DB.MEPSystem part in elem.endConnectors.get_domainSystems(Domain.DomainHvac))
                {
                    ObjectId objectId;
                    objectId = part.GetObjectId(ObjectIdScope.Revit);
                    if (!dictionary.ContainsKey(objectId))
                    {
                        dictionary.Add(objectId, (Autodesk.Revit.DB.Mechanical.MechanicalSystem)part);
                    }
                }
            }
            List<Autodesk.Revit.DB.Mechanical.MechanicalSystem> list;
            list = new List<Autodesk.Revit.DB.Mechanical.MechanicalSystem>();
            list.AddRange(dictionary.Values);
            GC.KeepAlive(this);
            result = list;
            return result;
        }
        /// <summary>
        /// Each incoming port with a non-empty bchw string has that string copied onto the first
        /// port of the part whose bcng value matches; the part is then flagged with Module1.bceo(…,
        /// 32u). Ports with an empty string, or with no matching part port, change nothing.
        /// </summary>
        unsafe private void setConnectionStandardIds(CMrvDwp* part, CMrvDwpConnectionPortArray* ports)
        {
            int portIndex;
            for (portIndex = 0; portIndex < Module1.bbeh((CObjArray*)ports); portIndex++)
            {
                CMrvDwpConnectionPort* mrvCPort;
                mrvCPort = Module1.bcnj(ports, portIndex);
                if (Module1.wcslen(Module1.bchw(mrvCPort)) <= 0)
                {
                    continue;
                }
                int partPortIndex;
                for (partPortIndex = 0; partPortIndex < Module1.bcdp(part); partPortIndex++)
                {
                    CMrvDwpConnectionPort* mrvPort;
                    mrvPort = Module1.bclq(part, partPortIndex);
                    if (Module1.bcng(mrvCPort) == Module1.bcng(mrvPort))
                    {
                        Module1.bcgw(mrvPort, Module1.bchw(mrvCPort));
                        Module1.bceo((CMrvXwp*)part, 32u);
                        break;
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Finds valid parts of category -2008010 with partType 9 whose first end connector leads
        /// to a detached element with PartTypeQpd 130, and removes them from m_revElemDict.
        /// </summary>
        private void removeDistributionBoxPlugs()
        {
            List<CRevDetailedElement> items;
            CRevElement elemB;
            elemB = null;
            items = new List<CRevDetailedElement>();
            foreach (CRevDetailedElement part in this.revElements)
            {
                if (!part.isValid)
                {
                    continue;
                }
                if (part.category64 != (-2008010))
                {
                    continue;
                }
                if (part.partType == 9)
                {
                    elemB = part.endConnectors.connectorAt(0).neighbourElement();
                    if ((bool)elemB)
                    {
                        CRevDetailedElement crevdetailedelement;
                        crevdetailedelement = (elemB as CRevDetailedElement);
                        if ((bool)crevdetailedelement && crevdetailedelement.PartTypeQpd == 130)
                        {
                            items.Add(part);
                        }
                    }
                }
            }
            // Removal happens in a second loop, so the dictionary is not changed while revElements
            // is being enumerated.
            foreach (CRevDetailedElement plug in items)
            {
                ObjectId objectId;
                objectId = plug.element.GetObjectId(ObjectIdScope.Revit);
                this.m_revElemDict.Remove(objectId);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Writes MCIndicatorRoute as 1 or 0 from Module1.bcnr only when the whole network is
        /// calculated. For any other range the parameter keeps its previous value.
        /// </summary>
        unsafe private void setIndexRouteParameter(CRevElement rElem, CMrvDwp* pwp)
        {
            if (this.range() == mrvNetwork.calculationRange.wholeNetwork)
            {
                if (Module1.bcnr(pwp))
                {
                    rElem.Parameters.setValue<int>(CSharedParamId.MCIndicatorRoute, 1);
                }
                else
                {
                    rElem.Parameters.setValue<int>(CSharedParamId.MCIndicatorRoute, 0);
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Maps the filter index to a sound-level parameter: 0 gives DBA, 2 gives RC, 3 gives NC,
        /// and any other value, including 1 or a negative number, gives NR. useRoomAttenuation
        /// picks the room-attenuation variant of each.
        /// </summary>
        private static CSharedParamId soundParameterId(int soundFilter, [MarshalAs(UnmanagedType.U1)] bool useRoomAttenuation)
        {
            CSharedParamId result;
            switch (soundFilter)
            {
                case 0:
                    if (useRoomAttenuation)
                    {
                        result = CSharedParamId.MCSoundLevelDBARoomAttenuation;
                    }
                    else
                    {
                        result = CSharedParamId.MCSoundLevelDBA;
                    }
                    break;
                case 2:
                    if (useRoomAttenuation)
                    {
                        result = CSharedParamId.MCSoundLevelRCRoomAttenuation;
                    }
                    else
                    {
                        result = CSharedParamId.MCSoundLevelRC;
                    }
                    break;
                case 3:
                    if (useRoomAttenuation)
                    {
                        result = CSharedParamId.MCSoundLevelNCRoomAttenuation;
                    }
                    else
                    {
                        result = CSharedParamId.MCSoundLevelNC;
                    }
                    break;
                default:
                    if (useRoomAttenuation)
                    {
                        result = CSharedParamId.MCSoundLevelNRRoomAttenuation;
                    }
                    else
                    {
                        result = CSharedParamId.MCSoundLevelNR;
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// Zeroes each sound-level parameter, including MCSoundLevel and all the filter variants,
        /// but only where it exists on the element. Elements that lack some of them are still reset
        /// for the rest without error.
        /// </summary>
        private static void resetSoundLevelParameters(CRevElement rElem)
        {
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevel))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevel, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelDBARoomAttenuation))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelDBARoomAttenuation, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelDBA))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelDBA, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelRCRoomAttenuation))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelRCRoomAttenuation, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelRC))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelRC, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelNCRoomAttenuation))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelNCRoomAttenuation, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelNC))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelNC, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelNRRoomAttenuation))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelNRRoomAttenuation, 0.0);
            }
            if (rElem.Parameters.paramExists(CSharedParamId.MCSoundLevelNR))
            {
                rElem.Parameters.setValue<double>(CSharedParamId.MCSoundLevelNR, 0.0);
            }
        }
        /// <summary>
        /// Reads "MC Hood Module Flow" in litres per second. It returns false when the value is
        /// missing or not above 1e-5. Otherwise the native device gets moduleFlow / airFlow_ls as a
        /// float; for example a module flow of 50 and an air flow of 200 give 0.25. An airFlow_ls
        /// of 0 gives positive infinity from the double division.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe private static bool setHoodQvCoefficient(CMrvDwpDevice* device, Autodesk.Revit.DB.Element element, double airFlow_ls)
        {
            bool result;
            CElementParameters elementParameters;
            elementParameters = null;
            double moduleFlow;
            elementParameters = new CElementParameters(element);
            moduleFlow = 0.0;
            if (elementParameters.tryGetValue("MC Hood Module Flow", ref moduleFlow, UnitTypeId.LitersPerSecond) && moduleFlow > 1E-05)
            {
                Module1.bcnm(device, (float)(moduleFlow / airFlow_ls));
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Returns true for every element with PartTypeQpd 206, even when
        /// MCMeasPntCalculationNeeded is missing or 0, and false for all others. When calculation
        /// is needed, behaviour 0 calls Module1.bcgc and any other value calls bcgb. The fixed
        /// value, read in pascals, goes to bcga whether or not the behaviour parameter was found.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe private static bool setPressureMeasurerPropValuesToCalc(CMrvDwpComponent* component, CRevProductElement element)
        {
            CElementParameters parameters;
            bool result;
            int val;
            parameters = null;
            val = 0;
            if (element.PartTypeQpd == 206)
            {
                parameters = new CElementParameters(element.element);
                if (parameters.tryGetValue<int>(CSharedParamId.MCMeasPntCalculationNeeded, ref val) && val > 0)
                {
                    // val is reused, so the calculation-needed value is overwritten by the
                    // behaviour selection here.
                    if (parameters.tryGetValue<int>(CSharedParamId.MCMeasPntBehaviorSelection, ref val))
                    {
                        if (val == 0)
                        {
                            Module1.bcgc(component);
                        }
                        else
                        {
                            Module1.bcgb(component);
                        }
                    }
                    double num;
                    num = 0.0;
                    if (parameters.tryGetValue(CSharedParamId.MCMeasPntFixedValue, ref num, UnitTypeId.Pascals))
                    {
                        Module1.bcga(component, (float)num);
                    }
                }
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Wraps the instance's parameters in a using block so they are disposed after the host
        /// lookup.
        /// </summary>
        private static Autodesk.Revit.DB.Element getHostElement(FamilyInstance instance)
        {
            Autodesk.Revit.DB.Element result;
            using (CElementParameters instanceParams = new CElementParameters(instance))
            {
                result = CRevDuctWorkNew.getHostElement(instance.Document, instanceParams);
            }
            return result;
        }
        /// <summary>
        /// Prefers the "HostUniqueId" string. Only when that is missing or empty does it fall back
        /// to a positive "HostID". A non-empty unique id is never followed by the HostID lookup,
        /// even when it finds no element, and a null parameter set returns null.
        /// </summary>
        private static Autodesk.Revit.DB.Element getHostElement(Autodesk.Revit.DB.Document doc, CElementParameters instanceParams)
        {
            Autodesk.Revit.DB.Element result;
            string strVal;
            int iVal;
            strVal = string.Empty;
            result = null;
            if (instanceParams != null)
            {
                if (instanceParams.tryGetValue<string>("HostUniqueId", ref strVal) && !string.IsNullOrEmpty(strVal))
                {
                    result = doc.GetElement(strVal);
                }
                else
                {
                    iVal = 0;
                    if (instanceParams.tryGetValue<int>("HostID", ref iVal) && iVal > 0)
                    {
                        result = doc.GetElement(ElemId.Create((long)iVal));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// With disposing true, native data is released first, and the finally block still runs
        /// base disposal if releaseNativeData throws. With false, only the base class is told to
        /// dispose. The attribute lets the try/finally run even for corrupted-state exceptions
        /// raised by the native release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseNativeData();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
