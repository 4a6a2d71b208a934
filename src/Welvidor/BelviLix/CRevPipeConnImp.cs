/*
 * Abstract base for commands that connect devices to pipes in a Revit document; it holds the
 * document, the chosen connection type, the route wizards, the main pipes, the device list and the
 * connection window with its view model. targetConnector finds the connector of a device for a
 * system classification, stepping across an attached pipe accessory. The size helpers and
 * getDeviceConnectors build on that lookup, and pipeRouteSize maps the result to a size of the
 * selected pipe type. After routing, checkConnections reports unconnected elements, and
 * fixRadiatorCouplingSystems reconnects pipes past couplings in one transaction and undoes this in
 * a second. targetSystems, m_devices and m_pipeVm must be set before the lookup and size helpers
 * are called, and Dispose releases the window and view model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.ApplicationServices;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevPipeConnImp : IDisposable
    {
        /// <summary>
        /// Part-type value that marks an element as a coupling; getPipeDataFromDevices and
        /// getCouplingConnectorsForSystemFix compare an element's PartTypeQpd against it.
        /// </summary>
        private const int CouplingPartType = 1302;

        /// <summary>
        /// targetConnector loops over this list without a null check, so it must be assigned before
        /// any connector or size lookup runs.
        /// </summary>
        private List<CRevSystem> m_targetSystems;
        public List<CRevSystem> targetSystems
        {
            get { return m_targetSystems; }
            set { m_targetSystems = value; }
        }

        /// <summary>
        /// Only stored and returned through cancelOperation; nothing in this class reads it.
        /// </summary>
        private bool m_cancelOperation = false;

        protected UIDocument m_uiDocument;

        protected Document m_document;
        protected bool m_settingStatus;

        // Maximum space between the tee branch curve and main curve in meters
        protected double m_maxTeeBranchCurveSpace_m;
        // Maximum space between the tee main curve and branch curve in meters
        protected double m_maxTeeMainCurveSpace_m;

        /// <summary>
        /// Fitting used to join a branch to a main pipe. The constructor sets m_connectionType to
        /// tbranch and m_connectedType to none.
        /// </summary>
        public enum ConnectionType
        {
            none = 0,
            elbow = 1,
            tbranch = 2,
            xbranch = 3
        }
        protected ConnectionType m_connectionType;
        protected ConnectionType m_connectedType;
        protected unsafe CRouteWizard* m_pipeWizard;
        protected unsafe CPwRouteWizard* m_singlePipeWizard;
        protected unsafe CMultiDeviceWizard* m_multiDeviceWizard;
        /// <summary>
        /// isNewMainPipe reads m_mainPipe1 without a null check, so it must be set before
        /// checkConnections runs; m_mainPipe2 is optional.
        /// </summary>
        protected CRevCurveElement m_mainPipe1;
        protected CRevCurveElement m_mainPipe2;

        /// <summary>
        /// Null after construction. firstDevice, biggestPipeRouteSize and
        /// getCouplingConnectorsForSystemFix loop over it without a null check; only
        /// getPreviewCategories tolerates null.
        /// </summary>
        protected List<CRevProductElement> m_devices;

        protected bool m_updatePipeConnection;
        protected bool m_updatePipeConnectionSpacing;

        protected PipeConnectionWindow m_pipeWnd;
        protected CRevPipeConnectionVM m_pipeVm;
        protected CRevPreviewControl m_previewControl;
        protected PipeConnectionCommandEvents m_pipeConnCommandEvent;

        protected bool m_spacingCheckNeeded;

        /// <summary>
        /// Returns on the first loop pass, so the result is the first device in list order, or null
        /// when the list is empty.
        /// </summary>
        public CRevProductElement firstDevice
        {
            get
            {
                foreach (CRevProductElement device in m_devices)
                {
                    GC.KeepAlive(this);
                    return device;
                }

                return null;
            }
        }

        /// <summary>
        /// Keeps the route size that IsBiggerThan ranks above the current best, with the first
        /// device as the starting value. For example, route sizes of 15 and 20 give 20. Returns
        /// null when there are no devices.
        /// </summary>
        public DimensionData biggestPipeRouteSize
        {
            get
            {
                DimensionData biggestSize = null;
                DimensionData size;

                foreach (CRevProductElement device in m_devices)
                {
                    size = pipeRouteSize(device);
                    if (biggestSize == null || size.IsBiggerThan(biggestSize))
                    {
                        biggestSize = size;
                    }
                }

                GC.KeepAlive(this);
                return biggestSize;
            }
        }
                
        /// <summary>
        /// The default accepts without reading or changing settings; a subclass can override it to
        /// ask the user.
        /// </summary>
        public virtual unsafe bool askSettings( CRouteSettings* settings )
        {
            bool accept = true;

            return accept;
        }

        /// <summary>
        /// Stores the connection kind only; code that builds the fitting reads it later.
        /// </summary>
        public void setConnectingPart( ConnectionType connType )
        {
            m_connectionType = connType;
        }

        public bool cancelOperation
        {
            get { return m_cancelOperation; }
            set { m_cancelOperation = value; }
        }

        /// <summary>
        /// Copies the document from the UI document and sets the defaults. The wizards, main pipes,
        /// devices, window and view model all start null and must be supplied before use.
        /// </summary>
        public unsafe CRevPipeConnImp(UIDocument uiDdoc)
        {
            m_uiDocument = uiDdoc;
            m_document = uiDdoc.Document;

            m_settingStatus = true;
            m_connectionType = ConnectionType.tbranch;
            m_connectedType = ConnectionType.none;
            m_pipeWizard = null;
            m_multiDeviceWizard = null;
            m_spacingCheckNeeded = true;

            m_pipeWnd = null;
            m_pipeVm = null;
            m_pipeConnCommandEvent = PipeConnectionCommandEvents.None;
            m_previewControl = null;
            m_mainPipe1 = null;
            m_mainPipe2 = null;
            m_devices = null;
        }

        /// <summary>
        /// Each subclass supplies the unmanaged route wizard for its kind of connection.
        /// </summary>
        public unsafe abstract CRouteWizard* createRouteWizard();
        
        /// <summary>
        /// Empty hook that subclasses can override to adjust a device's connection direction from
        /// two connectors.
        /// </summary>
        protected virtual void checkAndUpdateDeviceConnDirection( CRevConnector con1, CRevConnector con2 )
        {
        }

        /// <summary>
        /// Builds a cross on mainPipe from branchPipe and a second, parallel branch found among
        /// createdElements. When no second branch exists, findAnotherBranchPipe returns null, the
        /// bool test fails and the method returns null without creating anything.
        /// </summary>
        protected CRevProductElement connectWithXBranch(CRevCurveElement mainPipe, 
                                                        CRevCurveElement branchPipe,
                                                        List<Element> createdElements)
        {
            CRevCurveElement anotherBranchPipe = null;
            CRevProductElement xBranch = null;

            anotherBranchPipe = findAnotherBranchPipe(branchPipe, createdElements);
            if ((bool)branchPipe && (bool)anotherBranchPipe)
            {
                xBranch = mainPipe.createXBranch(branchPipe, anotherBranchPipe);
            }
            GC.KeepAlive(this);
            return xBranch;
        }

        /// <summary>
        /// The other branch of a cross: a created pipe, not the branch itself, parallel to it.
        /// </summary>
        protected CRevCurveElement findAnotherBranchPipe(CRevCurveElement branchPipe, List<Element> createdElements)
        {
            // Non-curve elements and the branch itself are skipped. When several created pipes are
            // parallel, the first one in createdElements order is used.
            foreach (Element elem in createdElements)
            {
                if (!(elem is MEPCurve) || elem.Id.Equals(branchPipe.ElemID))
                    continue;
                CRevCurveElement curve = new CRevCurveElement(elem);
                if (curve.isParallel(branchPipe))
                    return curve;
            }
            return null;
        }

        public abstract List<MEPSystemClassification> allowedDeviceSystemClassifications();

        /// <summary>
        /// Writes to *pipe_size_mm the largest route diameter over all devices, or 0 when there are
        /// none. system takes the MEPSystem of the last device whose system can be found and is
        /// left as passed when none is found. A continue inside the loop only skips the system
        /// lookup; that device's size has already been counted. For example, route sizes 15 and 20
        /// with only the second device on a system give 20 and that device's system.
        /// </summary>
        protected virtual unsafe void getPipeDataFromDevices(List<CRevProductElement> devices, int systemClassification, double* pipe_size_mm, ref MEPSystem system )
        {
            CRevConnector connector = null;
            CRevElement owner = null;
            CRevConnector neighbourConnector = null;
            DimensionData routeSize = null;
            *pipe_size_mm = 0;
            foreach (CRevProductElement device in devices)
            {
                // pipeRouteSize reads m_pipeVm, so the view model must exist before this runs.
                routeSize = pipeRouteSize(device);
                if (routeSize != null && routeSize.Diameter > *pipe_size_mm)
                {
                    *pipe_size_mm = routeSize.Diameter;
                }

                // targetConnector may return the far connector of a pipe accessory instead of the
                // device's own, so connector.owner can be that accessory. That is why the owner is
                // tested for the coupling part type below.
                connector = targetConnector(device, systemClassification);

                if ((bool)connector && connector.connector.MEPSystem != null)
                {
                    system = connector.connector.MEPSystem;
                }
                else if ((bool)connector)
                {
                    // Disposing the wrapper happens also when continue leaves the using block
                    // early.
                    using (owner = new CRevElement(connector.owner))
                    {
                        if (owner.PartTypeQpd != CouplingPartType)
                        {
                            continue;
                        }

                        // The coupling's piping connector of the same classification that lies
                        // farthest from this connector is its other end, where the system is
                        // looked for.
                        neighbourConnector = owner.endConnectors.connectorsByDomain(
                            Domain.DomainPiping).connectorsBySystemClassification(connector.systemClassification()).farthestConnector(
                                     connector.connector.Origin);

                        if (!(bool)neighbourConnector)
                        {
                            continue;
                        }

                        if (neighbourConnector.connector.MEPSystem == null)
                        {
                            continue;
                        }

                        system = neighbourConnector.connector.MEPSystem;
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Picks the device connector for a system classification. The first target system whose
        /// type has this classification decides: the connector on that MEPSystem is taken, and the
        /// loop stops even if the device has none. Target systems without a system type are
        /// skipped. When this gives nothing, any device connector with the classification is used.
        /// </summary>
        protected CRevConnector targetConnector(CRevProductElement device, int systemClassification)
        {
            CRevConnector connector = null;
            CRevConnector neighbourConnector;
            CRevSystem targetSystem = null;
            neighbourConnector = null;
            CRevConnector farthestConnector;
            CRevElement coupling = null;
            foreach (CRevSystem targetSystem_loopVariable in targetSystems)
            {
                targetSystem = targetSystem_loopVariable;
                if (targetSystem.mepSystemType == null)
                {
                    continue;
                }
                if ((int)targetSystem.mepSystemType.SystemClassification == systemClassification)
                {
                    connector = device.endConnectors.connectorBySystem(targetSystem.mepSystem);
                    break;
                }
            }

            if (connector == null)
            {
                connector = device.endConnectors.connectorBySystemClassification(systemClassification);
            }
            // Only one hop is followed. If the connector is connected to a pipe accessory, the
            // result becomes that accessory's piping connector of the same classification farthest
            // from the joint, so the returned connector may belong to the accessory rather than
            // the device.
            if ((bool)connector && connector.connector.IsConnected)
            {
                neighbourConnector = connector.neighbour();

                if ((bool)neighbourConnector)
                {
                    if (neighbourConnector.ownerCategory64 == (long)BuiltInCategory.OST_PipeAccessory)
                    {
                        coupling = new CRevElement(neighbourConnector.owner);
                        farthestConnector = coupling.endConnectors.connectorsByDomain(
                            Domain.DomainPiping).connectorsBySystemClassification(
                                                connector.systemClassification()).farthestConnector(neighbourConnector.connector.Origin);

                        if ((bool)farthestConnector)
                        {
                            connector = farthestConnector;
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return connector;
        }

        /// <summary>
        /// Finds device–coupling–pipe chains whose device connector and pipe connector are on
        /// different MEPSystems. Each device is refreshed first, and invalid devices are skipped.
        /// The result is an empty list, never null, when nothing qualifies.
        /// </summary>
        protected List<CRevCouplingConnectorSystemFixer> getCouplingConnectorsForSystemFix()
        {
            List<CRevCouplingConnectorSystemFixer> couplingConnectors = null;

            CRevProductElement device = null;
            System.Collections.IEnumerator devicesEnumerator = null;
            CRevConnector deviceConnector = null;
            CRevConnector pipeConnector = null;
            CRevConnector farthestConnector = null;
            CRevConnector couplingConnector = null;
            CRevElement coupling = null;

            couplingConnectors = new List<CRevCouplingConnectorSystemFixer>();

            foreach (CRevProductElement device_loopVariable in m_devices)
            {
                device = device_loopVariable;
                device.refresh();

                if (device.isValid == false)
                {
                    continue;
                }

                // Explicit enumerator so the finally block can dispose it even when a connector
                // check throws.
                devicesEnumerator = device.endConnectors.GetEnumerator();
                try
                {
                    while (devicesEnumerator.MoveNext())
                    {
                        deviceConnector = (CRevConnector)devicesEnumerator.Current;
                        
                        // Only connectors with a neighbour can lead to a coupling; the owner test
                        // below then drops neighbours that are not couplings.
                        couplingConnector = deviceConnector.neighbour();
                        if (couplingConnector == null)
                        {
                            continue;
                        }
                        

                        using (coupling = new CRevElement(couplingConnector.owner))
                        {
                            if (coupling.PartTypeQpd != CouplingPartType)
                            {
                                continue;
                            }
                            
                            // The far end of the coupling, taken relative to the joint with the
                            // device, is where the pipe attaches.
                            farthestConnector = coupling.endConnectors.connectorsByDomain(
                                                    Domain.DomainPiping).connectorsBySystemClassification(
                                                      couplingConnector.systemClassification()).farthestConnector(couplingConnector.connector.Origin);

                            if (farthestConnector == null)
                            {
                                continue;
                            }

                            pipeConnector = farthestConnector.neighbour();
                            if (pipeConnector == null)
                            {
                                continue;
                            }

                            // Both ends need a system to compare; equal system ids mean the chain
                            // needs no fix.
                            if (pipeConnector.connector.MEPSystem == null)
                            {
                                continue;
                            }

                            if (deviceConnector.connector.MEPSystem == null)
                            {
                                continue;
                            }

                            if (deviceConnector.connector.MEPSystem.Id == pipeConnector.connector.MEPSystem.Id)
                            {
                                continue;
                            }

                            couplingConnectors.Add(new CRevCouplingConnectorSystemFixer(deviceConnector, couplingConnector, pipeConnector, farthestConnector));
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = devicesEnumerator as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }

            GC.KeepAlive(this);
            return couplingConnectors;
        }

        /// <summary>
        /// Returns without opening a transaction when no chain needs fixing. Otherwise all fixers
        /// first disconnect their coupling and join pipe and device directly, and that transaction
        /// is committed. A second transaction then calls undoChanges on every fixer in the same
        /// order to restore the original connections.
        /// </summary>
        protected void fixRadiatorCouplingSystems()
        {
            Transaction transaction1;
            Transaction transaction2;

            List<CRevCouplingConnectorSystemFixer> connectors = null;
            CRevCouplingConnectorSystemFixer fixer = null;
            CRevCouplingConnectorSystemFixer removedFixer = null;

            connectors = getCouplingConnectorsForSystemFix();

            if (connectors.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }

            using (transaction1 = new Transaction(m_document))
            {
                transaction1.Start("temp");

                foreach (CRevCouplingConnectorSystemFixer fixer_loopVariable in connectors)
                {
                    fixer = fixer_loopVariable;
                    fixer.disconnectCoupling();
                    fixer.connectPipeToRadiatorForSystemFix();
                }

                transaction1.Commit();
                using (transaction2 = new Transaction(m_document))
                {
                    transaction2.Start("temp");

                    foreach (CRevCouplingConnectorSystemFixer removedFixer_loopVariable in connectors)
                    {
                        removedFixer = removedFixer_loopVariable;
                        removedFixer.undoChanges();
                    }

                    transaction2.Commit();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Records the view change before sending Esc to Revit, so that code resuming after the
        /// interrupted Revit interaction can read viewChanged as the reason.
        /// </summary>
        protected void onViewChanged(object param, EventArgs e)
        {
            m_pipeConnCommandEvent = PipeConnectionCommandEvents.viewChanged;
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The default has no view model and leaves vmId unchanged; subclasses override it to build
        /// one for the given curve type.
        /// </summary>
        protected virtual CRevPipeConnectionVM connectionViewModel(MEPCurveType defaultCurveType, ref string vmId)
        {
            CRevPipeConnectionVM viewModel = null;
            return viewModel;
        }

        /// <summary>
        /// True when newElem is a curve lying almost in the same planes as main pipe 1 or, if it is
        /// set, main pipe 2; false for non-curves. m_mainPipe1 must not be null.
        /// </summary>
        protected bool isNewMainPipe(CRevDetailedElement newElem)
        {
            bool retVal = true;
            if (!newElem.isCurve())
            {
                GC.KeepAlive(this);
                return false;
            }
            CRevCurveElement newMainPipe = new CRevCurveElement(newElem.element);
            bool isIdentical = m_mainPipe1.isAlmostSamePlanes(newMainPipe);
            if (isIdentical == retVal)
            {
                GC.KeepAlive(this);
                return true;
            }

            if ((bool)m_mainPipe2)
            {
                isIdentical = m_mainPipe2.isAlmostSamePlanes(newMainPipe);
                if (isIdentical == retVal)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Regenerates the document first so that connectors and geometry of the created elements
        /// are current, then checks each one that is still valid. Main pipes are skipped. Any other
        /// element whose number of end connectors differs from its number of end neighbours,
        /// meaning at least one end is unconnected, adds an error to m_pipeVm, which must therefore
        /// be set.
        /// </summary>
        protected void checkConnections(List<Element> createdElements)
        {
            string errorMsg;
            CRevDetailedElement mepElement;
            CRevCurveElement pipeElement;

            Element e = null;
            mepElement = null;
            pipeElement = null;
            errorMsg = null;

            m_document.Regenerate();

            foreach (Element e_loopVariable in createdElements)
            {
                e = e_loopVariable;
                if (e.IsValidObject == false)
                {
                    continue;
                }

                mepElement = CRevElementFactory.instance.createDetailedElement(e);

                if (mepElement.isCurve())
                {
                    pipeElement = (CRevCurveElement)mepElement;

                    // Pipes shorter than 2.5 mm are passed to fixModifiedOppositeDirection even
                    // when their direction was not flagged as modified.
                    if (pipeElement.length_mm < 2.5 || pipeElement.hasModifiedOppositeDirection)
                    {
                        pipeElement.fixModifiedOppositeDirection();
                    }
                }

                // Refreshing after the possible direction fix makes the connector and neighbour
                // counts below reflect the current model.
                mepElement.refresh();

                if (isNewMainPipe(mepElement))
                {
                    continue;
                }

                if (mepElement.endConnectors.size != mepElement.endNeighbours.size)
                {
                    errorMsg = null;
                    if (mepElement.isCurve())
                    {
                        errorMsg = errorMsg + CRevString.localStr(67904, "Pipe");
                    }
                    else
                    {
                        errorMsg = errorMsg + CRevUtil.getPartClassName(mepElement.fittingPartType);
                    }
                    // The message is the localized element kind, then the localized
                    // connection-error text, then the element id, for example "Pipe connection
                    // error: 12345".
                    errorMsg = errorMsg + (" " + CRevString.localStr(67902, "connection error: "));
                    errorMsg = errorMsg + mepElement.Id64.ToString();
                    m_pipeVm.addErrors(errorMsg, CRevErrorType.error);
                }

            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Collects, device by device, the connector found by targetConnector for each allowed
        /// classification; classifications without a connector add nothing.
        /// </summary>
        protected List<CRevConnector> getDeviceConnectors( List<CRevProductElement> devices )
        {
            List<CRevConnector> deviceConnectors;
            CRevConnector connector = null;
            CRevProductElement device;

            deviceConnectors = new List<CRevConnector>();
            foreach (CRevProductElement device_loopVariable in devices)
            {
                device = device_loopVariable;

                foreach (MEPSystemClassification systemClassification in allowedDeviceSystemClassifications())
                {
                    connector = targetConnector(device, (int)systemClassification);
                    if ((bool)connector)
                    {
                        deviceConnectors.Add(connector);
                    }
                }
            }
            GC.KeepAlive(this);
            return deviceConnectors;
        }

        /// <summary>
        /// Largest diameter among the device's target connectors, one per allowed classification.
        /// For example, connectors of 15 and 20 give 20. Returns 0 when none is found.
        /// </summary>
        protected DimensionData targetConnectorSize(CRevProductElement device)
        {
            double biggestSize;
            double size;
            CRevConnector connector;

            connector = null;
            biggestSize = 0;

            foreach (MEPSystemClassification systemClassification in allowedDeviceSystemClassifications())
            {
                connector = targetConnector(device, (int)systemClassification);
                if ((bool)connector)
                {
                    size = connector.size.Diameter;
                    if (size > biggestSize)
                    {
                        biggestSize = size;
                    }
                }
            }

            GC.KeepAlive(this);
            DimensionData returnData = new DimensionData(biggestSize);
            return returnData;
        }


        /// <summary>
        /// Zero marks "not set yet": connectors of 20 then 15 give 20 first, because smallestSize
        /// is 0, and then 15. With no connectors found the result is 0.
        /// </summary>
        protected DimensionData smallestTargetConnectorSize(CRevProductElement device)
        {
            double smallestSize;
            double size;
            CRevConnector connector;

            connector = null;
            smallestSize = 0;

            foreach (MEPSystemClassification systemClassification in allowedDeviceSystemClassifications())
            {
                connector = targetConnector(device, (int)systemClassification);
                if ((bool)connector)
                {
                    size = connector.size.Diameter;
                    if (size < smallestSize || smallestSize == 0)
                    {
                        smallestSize = size;
                    }
                }
            }

            GC.KeepAlive(this);
            DimensionData returnData = new DimensionData(smallestSize);
            return returnData;
        }

        /// <summary>
        /// Looks up the selected pipe type's size for the device's largest connector diameter and
        /// returns its nominal diameter converted from Revit internal units to millimetres. When no
        /// size matches, the raw connector size is returned. Requires m_pipeVm.
        /// </summary>
        protected DimensionData pipeRouteSize(CRevProductElement device)
        {
            MEPSize size;
            DimensionData deviceSize;

            size = null;

            deviceSize = targetConnectorSize(device);
            size = m_pipeVm.selectedCurveType.seekMepSizeByNominalSize(deviceSize.Diameter);

            if (size != null)
            {
                DimensionData returnData = new DimensionData(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters));
                GC.KeepAlive(this);
                return returnData;
            }

            GC.KeepAlive(this);
            return deviceSize;
        }

        /// <summary>
        /// The preview always shows pipes, flex pipes and pipe fittings, plus the category of each
        /// valid device, with each category added only once.
        /// </summary>
        protected List<BuiltInCategory> getPreviewCategories()
        {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();

            categories.Add(BuiltInCategory.OST_PipeCurves);
            categories.Add(BuiltInCategory.OST_FlexPipeCurves);
            categories.Add(BuiltInCategory.OST_PipeFitting);

            if (m_devices != null)
            {
                CRevProductElement device = null;
                BuiltInCategory category;

                foreach (CRevProductElement device_loopVariable in m_devices)
                {
                    device = device_loopVariable;

                    if (!device.isValid)
                    {
                        continue;
                    }

                    category = (BuiltInCategory)device.category64;
                    if (!categories.Contains(category))
                    {
                        categories.Add(category);
                    }
                }
            }
            GC.KeepAlive(this);
            return categories;
        }

        /// <summary>
        /// The default allows the branch offset for one pipe; subclasses can override it to forbid
        /// it.
        /// </summary>
        protected virtual bool isOnePipeBranchOffsetAllowed()
        {
            return true;
        }

        /// <summary>
        /// Disposes the window only if it implements IDisposable, and always disposes the view
        /// model. Both fields are set to null, so a second call does nothing.
        /// </summary>
        private void releaseResources()
        {
            if (m_pipeWnd != null)
            {
                IDisposable disposableWindow = m_pipeWnd as IDisposable;
                if (disposableWindow != null)
                {
                    disposableWindow.Dispose();
                }
                m_pipeWnd = null;
            }

            if (m_pipeVm != null)
            {
                ((IDisposable)m_pipeVm).Dispose();
                m_pipeVm = null;
            }
        }

        /// <summary>
        /// Managed resources are released only when disposing is true.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
