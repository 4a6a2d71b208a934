/*
 * Holds the state behind a dialog that edits electrical circuit properties in a Revit document:
 * document handles, lookup lists such as wire types and systems, the circuits collected from the
 * user's selection, and one pending value per editable property. checkPreselection turns the
 * current selection into m_circuits, also pulling in schematic data rows whose linked project
 * circuit was collected, and publishes that list as selectedCircuits. setCircuitProperties then
 * writes each pending value that is not "unset" onto those circuits, and onto their linked
 * partners, inside one transaction. Pending values use null, or -1 for the counts and the rating,
 * to mean "leave unchanged", and resetSelectedValues restores that state. Link helpers connect or
 * disconnect a project circuit and a schematic row through the MC_Model_circuit_link row
 * parameter, and Dispose hands the native installation code pointer back to the native module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.Attributes;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;

using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    // Class contains data for the circuit properties dialog.
    public partial class CRevSetCircuitPropertiesDialogData : IDisposable
    {
        private Document m_document;
        private UIDocument m_uiDocument;
        private List<ElementType> m_wireTypes;
        private List<CRevSystemData> m_systems;
        /// <summary>
        /// Native pointer owned by this object; releaseInstallationCodes passes it to Module1.azlh
        /// and then nulls it, so Dispose can run more than once without handing the same pointer
        /// over twice.
        /// </summary>
        private unsafe global::CMrvVariableData* m_installationCodes;
        private List<string> m_circuitTypes;

        /// <summary>
        /// checkPreselection fills m_circuits and, once every circuit passes the edit check,
        /// assigns the same list instance to m_selectedCircuits, so both fields then name one list
        /// and setCircuitProperties appending linked circuits also grows m_circuits.
        /// </summary>
        private List<CRevCircuit> m_circuits, m_selectedCircuits;
        private unsafe global::CMrvPowerCircuitArray* m_dsCircuitTypes;
        private List<ElectricalSystem> m_projectCircuits;
        private List<string> m_projectPanels;
        private List<string> m_sheetPanels;
        private List<string> m_collectedPanels;
        /// <summary>
        /// Lazily built by the preSelectedCircuits getter; once it is non-null the getter never
        /// rebuilds it, so later changes to the Revit selection are not seen through this property.
        /// </summary>
        private List<CRevCircuit> m_preSelectedCircuits;

        private CRevCircuitNumber m_selectedCircuitNumber;
        private ElementId m_selectedWireTypeId;
        private string m_selectedSystemData;
        private string m_selectedInstallationCode;
        private string m_selectedInstallationCodeDescription;
        /// <summary>
        /// This field and the one below use -1 for "not set"; setCircuitProperties writes a count
        /// only when it is 0 or more.
        /// </summary>
        private int m_selectedNumberOfTrays;
        private int m_selectedNumberOfTouchingCircuits;
        private string m_selectedCircuitType;
        private string m_selectedDescription1;
        private string m_selectedDescription2;
        private string m_selectedDescription3;
        private string m_selectedOverload;
        private string m_selectedFaultCurrent;
        private string m_selectedManufacturer;
        private string m_selectedTripUnit;
        private string m_selectedDeviceDesc;
        /// <summary>
        /// -1.0 means "not set"; any rating of 0 or more, including 0.0, is written to every
        /// selected circuit.
        /// </summary>
        private double m_selectedRating;
        private string m_selectedSymbolId;
        private string m_selectedLoadName;
        private string m_selectedComments;
        private string m_selectedNotes;
        private string m_selectedOV1;
        private string m_selectedOV2;
        private string m_selectedOV3;
        private string m_selectedOV4;

        // Releases the native installation code data.
        private unsafe void releaseInstallationCodes()
        {
            // The null test makes the release a no-op on every call after the first.
            if (null != m_installationCodes)
            {
                global::Module1.azlh(m_installationCodes, 1u);
                m_installationCodes = null;
            }
        }

        #region Public getters / setters
        public Document document
        {
          get { return m_document; }
          set { m_document = value; }
        }

        public UIDocument uiDocument
        {
          get { return m_uiDocument; }
          set { m_uiDocument = value; }
        }

        public List<Autodesk.Revit.DB.ElementType> wireTypes
        {
            get { return m_wireTypes; }
            set { m_wireTypes = value;}
        }

        public List<CRevSystemData> systems
        {
            get { return m_systems; }
            set { m_systems = value; }
        }

        public List<string> circuitTypes
        {
            get { return m_circuitTypes; }
            set { m_circuitTypes = value; }
        }

        public unsafe global::CMrvPowerCircuitArray* dsCircuitTypes
        {
            get { return m_dsCircuitTypes; }
        }

        public List<ElectricalSystem> projectCircuits
        {
            get { return m_projectCircuits; }
        }

        public List<string> projectPanels
        {
            get { return m_projectPanels; }
        }

        public List<string> sheetPanels
        {
            get { return m_sheetPanels; }
        }

        public List<CRevCircuit> preSelectedCircuits
        {
            get
            {
                // A cached empty list, left by an empty or rejected selection, reads as null, so
                // the selection is evaluated only on the first read and the answer stays the same
                // afterwards.
                if (m_preSelectedCircuits != null)
                {
                    if (m_preSelectedCircuits.Count == 0)
                        return null;
                    return m_preSelectedCircuits;
                }

                // The list is filled in place before validation; a rejected selection empties it
                // again, so a later read returns null as the first did.
                m_preSelectedCircuits = new List<CRevCircuit>();
                // The accepted selection is either project circuits only or schematic data rows
                // only, all on one panel; any other element type, a panel mismatch or a mix of
                // both kinds empties the list and yields null.
                CRevProjectCircuit projectCircuit = null;
                CRevSchematicCircuit sheetCircuit = null;
                string currPanel = null, prevPanel = null;
                bool foundProjectCircuit = false, foundSheetCircuit = false;
                string panel = null;

                // Unlike checkPreselection, any element that is neither a view, an element with an
                // electrical system nor a data-row annotation rejects the whole selection instead
                // of being skipped.
                foreach (var el in SelectionExtension.SelectionElements(uiDocument.Selection, document))
                {
                    // skip view elements
                    if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(el.Category.Id) == BuiltInCategory.OST_Views)
                        continue;

                    var system = el.GetElectricalSystem();
                    if (system != null) // project circuit selected?
                    {
                        // Whether two selected elements on the same circuit collapse into one
                        // entry depends on how CRevCircuit defines equality for Contains.
                        projectCircuit = new CRevProjectCircuit(system);
                        if (!m_preSelectedCircuits.Contains(projectCircuit))
                        {
                            m_preSelectedCircuits.Add(projectCircuit);
                            foundProjectCircuit = true;
                            // panel is updated only when the circuit is newly added, so a
                            // duplicate keeps the previous value and passes the panel comparison
                            // below.
                            panel = system.PanelName;
                        }
                    }
                    else if (el.GetType() == typeof(AnnotationSymbol) &&
                             CRevSwbSchematicSheets.rowType(el) == CRevSwbSchematicRowType.DataRow) // is data row?
                    {
                        bool foundPanel;
                        // The panel of a data row is read from the ParentId parameter of the
                        // active view, not from the row, so every row picked on one sheet view
                        // gets the same panel name.
                        using (var pars = new CElementParameters(this.uiDocument.ActiveView))
                        {
                            foundPanel = pars.tryGetValue(CSharedParamId.ParentId, ref panel);
                        }
                        if (foundPanel)
                        {
                            sheetCircuit = new CRevSchematicCircuit((FamilyInstance)el, panel);
                            m_preSelectedCircuits.Add(sheetCircuit);
                            foundSheetCircuit = true;
                        }
                    }
                    else
                    {
                        m_preSelectedCircuits.Clear();
                        return null;
                    }

                    // transmit panel name
                    currPanel = panel;
                    // Example: panels "A" then "B" clear the list and return null; a null panel
                    // skips the comparison and also sets prevPanel to null, so the next panel is
                    // not compared with "A".
                    if (currPanel != null)
                    {
                        if (prevPanel != null)
                        {
                            if (!currPanel.Equals(prevPanel))
                            {
                                m_preSelectedCircuits.Clear();
                                return null;
                            }
                        }
                    }
                    prevPanel = currPanel;
                }
                // Project and schematic circuits selected?
                if (foundProjectCircuit && foundSheetCircuit)
                {
                    // Project circuits and schematic rows may not be edited together through this
                    // property.
                    m_preSelectedCircuits.Clear();
                    return null;
                }
                else if (m_preSelectedCircuits.Count == 0)
                {
                    // An empty selection returns null but leaves the empty list cached, so later
                    // reads also return null.
                    return null;
                }
                return m_preSelectedCircuits;
            }
        }

        public CRevCircuitNumber selectedCircuitNumber
        {
            get { return m_selectedCircuitNumber; }
            set { m_selectedCircuitNumber = value; }
        }

        public ElementId selectedWireTypeId
        {
            get { return m_selectedWireTypeId; }
            set { m_selectedWireTypeId = value; }
        }

        public string selectedSystemData
        {
            get { return m_selectedSystemData; }
            set { m_selectedSystemData = value; }
        }

        public string selectedInstallationCode
        {
            get { return m_selectedInstallationCode; }
            set { m_selectedInstallationCode = value; }
        }

        public string selectedInstallationCodeDescription
        {
            get { return m_selectedInstallationCodeDescription; }
            set { m_selectedInstallationCodeDescription = value; }
        }

        public int selectedNumberOfTrays
        {
            get { return m_selectedNumberOfTrays; }
            set { m_selectedNumberOfTrays = value; }
        }

        public int selectedNumberOfTouchingCircuits
        {
            get { return m_selectedNumberOfTouchingCircuits; }
            set { m_selectedNumberOfTouchingCircuits = value; }
        }

        public string selectedCircuitType
        {
            get { return m_selectedCircuitType; }
            set { m_selectedCircuitType = value; }
        }

        public string selectedDescription1
        {
            get { return m_selectedDescription1; }
            set { m_selectedDescription1 = value; }
        }

        public string selectedDescription2
        {
            get { return m_selectedDescription2; }
            set { m_selectedDescription2 = value; }
        }

        public string selectedDescription3
        {
            get { return m_selectedDescription3; }
            set { m_selectedDescription3 = value; }
        }

        public string selectedOverload
        {
            get { return m_selectedOverload; }
            set { m_selectedOverload = value; }
        }

        public string selectedFaultCurrent
        {
            get { return m_selectedFaultCurrent; }
            set { m_selectedFaultCurrent = value; }
        }

        public string selectedManufacturer
        {
            get { return m_selectedManufacturer; }
            set { m_selectedManufacturer = value; }
        }

        public string selectedTripUnit
        {
            get { return m_selectedTripUnit; }
            set { m_selectedTripUnit = value; }
        }

        public string selectedDeviceDesc
        {
            get { return m_selectedDeviceDesc; }
            set { m_selectedDeviceDesc = value; }
        }

        public double selectedRating
        {
            get { return m_selectedRating; }
            set { m_selectedRating = value; }
        }

        public string selectedSymbolId
        {
            get { return m_selectedSymbolId; }
            set { m_selectedSymbolId = value; }
        }

        public string selectedLoadName
        {
            get { return m_selectedLoadName; }
            set { m_selectedLoadName = value; }
        }

        public string selectedComments
        {
            get { return m_selectedComments; }
            set { m_selectedComments = value; }
        }

        public string selectedNotes
        {
            get { return m_selectedNotes; }
            set { m_selectedNotes = value; }
        }

        public string selectedOV1
        {
            get { return m_selectedOV1; }
            set { m_selectedOV1 = value; }
        }

        public string selectedOV2
        {
            get { return m_selectedOV2; }
            set { m_selectedOV2 = value; }
        }

        public string selectedOV3
        {
            get { return m_selectedOV3; }
            set { m_selectedOV3 = value; }
        }

        public string selectedOV4
        {
            get { return m_selectedOV4; }
            set { m_selectedOV4 = value; }
        }
        #endregion

        // Method set circuit properties for all selected circuits.
        public bool setCircuitProperties()
        {
            // Applies every pending value that is not "unset" to selectedCircuits and their linked
            // partners; returns false only when a chosen wire type id cannot be resolved,
            // otherwise true after committing.
            CRevCircuit circuit = null;
            Dictionary<string, int> installationMTDRTDParams = null;
            CRevSystemData curSystem;
            CRevCircuit linkedCircuit;
            Element wiretype = null;
            CRevSchematicCircuit schematicCircuit;
            CRevProjectCircuit projectCircuit;
            List<CRevCircuit> linkedCircuits = null;

            linkedCircuit = null;
            circuit = null;
            installationMTDRTDParams = null;
            projectCircuit = null;
            schematicCircuit = null;
            curSystem = null;

            // One transaction covers all circuits, so either every circuit's parameters are
            // committed together or, on an early return, the started transaction is disposed
            // without Commit and Revit rolls it back.
            using (var transaction = new Transaction(document, "Set circuit parameters"))
            {
                transaction.Start();

                wiretype = null;
                // Wire type: a null id leaves it unchanged, InvalidElementId clears it, and any
                // other id must resolve to an element or the method returns false before any
                // circuit is touched.
                if (selectedWireTypeId != null)
                { 
                    if ( selectedWireTypeId != ElementId.InvalidElementId)
                    {
                        wiretype = document.GetElement(selectedWireTypeId);
                        if ( wiretype == null)
                        {
                            return false;
                        }
                    }
                }

                // Partners linked to a selected circuit but not selected themselves are appended
                // so both sides of a link get the same values; the append changes the shared
                // selectedCircuits list itself, so a second call finds them already present.
                linkedCircuits = new List<CRevCircuit>();

                foreach (var cri in selectedCircuits)
                {
                    if (cri.linkedCircuit != null)
                    {
                        if (!selectedCircuits.Contains(cri.linkedCircuit))
                        {
                            linkedCircuits.Add(cri.linkedCircuit);
                        }
                    }
                }

                selectedCircuits.AddRange(linkedCircuits);

                foreach (var circ in selectedCircuits)
                {
                    // Update circuit parameters
                    circuit = circ;
                    // wiretype is non-null here whenever the id is valid, because the lookup above
                    // returned false otherwise.
                    if (selectedWireTypeId != null)
                    {
                        // No wire type, set empty
                        if (selectedWireTypeId == ElementId.InvalidElementId)
                        {
                            circuit.wireType = "";
                        }
                        else
                        {
                            circuit.wireType = wiretype.Name;
                        }
                    }
                    // Stays true unless a symbol id is applied below; the flag is handed to
                    // saveParameters for this circuit only.
                    var saveToRevit = true;

                    if (selectedInstallationCode != null)
                    {
                        circuit.installationCode = selectedInstallationCode;
                    }

                    if (selectedInstallationCodeDescription != null)
                    {
                        circuit.installationCodeDescription = selectedInstallationCodeDescription;
                    }

                    // Example: trays 2 and touching -1 build a dictionary holding only
                    // "NumberOfTrays" = 2. The check runs against circuit.wireType and
                    // circuit.installationCode after they were updated above, so the new wire type
                    // and code are what it sees.
                    if (selectedNumberOfTrays >= 0 || selectedNumberOfTouchingCircuits >= 0)
                    {
                        installationMTDRTDParams = new Dictionary<string, int>();

                        if (selectedNumberOfTrays >= 0)
                        {
                            installationMTDRTDParams.Add("NumberOfTrays", selectedNumberOfTrays);
                        }

                        if (selectedNumberOfTouchingCircuits >= 0)
                        {
                            installationMTDRTDParams.Add("AdditionalTouchingCircuitsNumberOf", selectedNumberOfTouchingCircuits);
                        }

                        // When the check fails, neither count is written for this circuit, while
                        // the other properties below are still applied.
                        if (checkValidityOfInstallationMtdRtdParamValues(circuit.wireType, circuit.installationCode, installationMTDRTDParams) == true)
                        {
                            foreach (var param in installationMTDRTDParams)
                            {
                                if (param.Key == "NumberOfTrays" && param.Value >= 0)
                                {
                                    circuit.numberOfTrays = param.Value;
                                }
                                if (param.Key == "AdditionalTouchingCircuitsNumberOf" && param.Value >= 0)
                                {
                                    circuit.numberOfTouchingCircuits = param.Value;
                                }
                            }
                        }
                    }
                    if (selectedCircuitType != null)
                    {
                        circuit.circuitType = selectedCircuitType;
                    }
                    if (selectedDescription1 != null)
                    {
                        circuit.description1 = selectedDescription1;
                    }

                    if (selectedDescription2 != null)
                    {
                        circuit.description2 = selectedDescription2;
                    }

                    if (selectedDescription3 != null)
                    {
                        circuit.description3 = selectedDescription3;
                    }

                    if (selectedOverload != null)
                    {
                        circuit.overload = selectedOverload;
                    }

                    if (selectedFaultCurrent != null)
                    {
                        circuit.faultCurrent = selectedFaultCurrent;
                    }

                    if (selectedManufacturer != null)
                    {
                        circuit.manufacturer = selectedManufacturer;
                    }

                    if (selectedTripUnit != null)
                    {
                        circuit.tripUnit = selectedTripUnit;
                    }

                    if (selectedDeviceDesc != null)
                    {
                        circuit.deviceDesc = selectedDeviceDesc;
                    }

                    // Applying a symbol id stops saveToRevit for this circuit and marks a project
                    // circuit as a feeder when its linked schematic row's family name contains
                    // "FEEDER"; isFeeder is only ever set to true here, never reset.
                    if (selectedSymbolId != null)
                    {
                        saveToRevit = false;
                        circuit.symbolId = selectedSymbolId;

                        projectCircuit = circuit as CRevProjectCircuit;
                        if (projectCircuit != null)
                        {
                            schematicCircuit = projectCircuit.linkedCircuit as CRevSchematicCircuit;
                            if (schematicCircuit != null)
                            {
                                if (schematicCircuit.schematicRowInstance.Symbol.Family.Name.Contains("FEEDER"))
                                {
                                    circuit.isFeeder = true;
                                }
                            }
                        }
                    }

                    // Rating uses -1 as "not set", so 0.0 is a real value that overwrites existing
                    // ratings.
                    if (selectedRating >= 0)
                    {
                        circuit.rating = selectedRating;
                    }

                    if (selectedLoadName != null)
                    {
                        circuit.loadName = selectedLoadName;
                    }

                    if (selectedComments != null)
                    {
                        circuit.comments = selectedComments;
                    }

                    if (selectedNotes != null)
                    {
                        circuit.notes = selectedNotes;
                    }

                    if (selectedOV1 != null)
                    {
                        circuit.OV1 = selectedOV1;
                    }

                    if (selectedOV2 != null)
                    {
                        circuit.OV2 = selectedOV2;
                    }

                    if (selectedOV3 != null)
                    {
                        circuit.OV3 = selectedOV3;
                    }

                    if (selectedOV4 != null)
                    {
                        circuit.OV4 = selectedOV4;
                    }

                    // System: null leaves it unchanged, "" clears both code and name, and
                    // otherwise the text before the first space is matched against each system's
                    // code. Example: "L1 Lighting" gives code "L1", and the first system with that
                    // code wins; with no match both values stay as they were.
                    if (selectedSystemData != null)
                    {
                        if (selectedSystemData == "")
                        {
                            circuit.SystemCode = "";
                            circuit.SystemName = "";
                        }
                        else
                        {
                            foreach (var sys in systems)
                            {
                                curSystem = sys;
                                string[] tokens = selectedSystemData.Split(' ');
                                string code = tokens[0];
                                if (curSystem.code.CompareTo(code) == 0)
                                {
                                    circuit.SystemCode = curSystem.code;
                                    circuit.SystemName = curSystem.name;
                                    break;
                                }
                            }
                        }
                    }

                    // The open transaction is passed in so the circuit writes its parameters
                    // inside it; nothing is stored until the Commit below.
                    circuit.saveParameters(transaction, saveToRevit);
                }

                transaction.Commit();
            }

            return true;
        }

        // Method resets all selected values.
        public void resetSelectedValues()
        {
            // The counts and the rating reset to -1, which setCircuitProperties reads as "not set".
            selectedCircuitNumber = null;
            // Every pending value is set to the marker that setCircuitProperties skips, so calling
            // this before filling the dialog keeps untouched fields from overwriting circuits.
            selectedWireTypeId = null;
            selectedSystemData = null;
            selectedInstallationCode = null;
            selectedInstallationCodeDescription = null;
            selectedNumberOfTrays = -1;
            selectedNumberOfTouchingCircuits = -1;
            selectedCircuitType = null;
            selectedDescription1 = null;
            selectedDescription2 = null;
            selectedDescription3 = null;
            selectedOverload = null;
            selectedFaultCurrent = null;
            selectedManufacturer = null;
            selectedTripUnit = null;
            selectedDeviceDesc = null;
            selectedRating = -1.0;
            selectedSymbolId = null;
            selectedLoadName = null;
            selectedComments = null;
            selectedNotes = null;
            selectedOV1 = null;
            selectedOV2 = null;
            selectedOV3 = null;
            selectedOV4 = null;
        }

        /// <summary>
        /// Clears the caller's list, then adds one CRevSchematicCircuit for every data row on every
        /// sheet of each named panel, tagging each with that panel name. Panels without sheets and
        /// sheets without rows are skipped. Returns true only if at least one row was found, and
        /// throws ArgumentNullException when either argument is null.
        /// </summary>
        public bool fetchSchematicCircuits(List<string> panelNames, ref List<CRevSchematicCircuit> circuits)
        {
            CRevSchematicCircuit circuit;
            List<FamilyInstance> dataRows;
            List<ViewSheet> sheetsInProject;

            string name = null;
            sheetsInProject = null;
            if (panelNames == null || circuits == null)
            {
                throw new System.ArgumentNullException("param");
            }

            circuits.Clear();

            foreach (var panelName in panelNames)
            {
                name = panelName;
                sheetsInProject = CRevSwbSchematicSheets.getAllSheets(document, name);
                if (sheetsInProject != null)
                {
                    foreach (var sheet in sheetsInProject)
                    {
                        dataRows = CRevSwbSchematicSheets.getDataRowsInSheet(sheet);
                        if (dataRows != null)
                        {
                            foreach (var dataRow in dataRows)
                            {
                                circuit = new CRevSchematicCircuit(dataRow, name);
                                if (circuit != null)
                                {
                                    circuits.Add(circuit);
                                }
                            }
                        }
                    }
                }
            }

            return circuits.Count != 0;
        }

        /// <summary>
        /// Rebuilds m_circuits from the current selection and returns true when it is non-empty and
        /// every circuit may be edited. Project circuits are added once and their non-empty panel
        /// names collected; schematic rows are added together with their linked project circuit.
        /// Then every data row on those panels' sheets whose linked project circuit was collected
        /// is added as well. Other element types are skipped, not rejected.
        /// </summary>
        public bool checkPreselection(ref bool PermissionToEdit)
        {
            CRevProjectCircuit projectCircuit;
            List<string> panels = null;
            FamilyInstance dataRow;
            Autodesk.Revit.DB.Element element = null;
            bool status;
            CRevProjectCircuit linkedProjectCircuit;
            CRevSchematicCircuit oCRscTemp1;
            CRevProjectCircuit oCrpcTemp1;

            ElectricalSystem elSystem = null;

            projectCircuit = null;
            dataRow = null;
            oCRscTemp1 = null;
            oCrpcTemp1 = null;

            // Starts as true so a false return caused by an empty selection can be told apart from
            // one caused by missing edit permission.
            PermissionToEdit = true;

            // m_circuits must already hold a list before this method runs; it is cleared, not
            // replaced, so the list shared with m_selectedCircuits is emptied too.
            m_circuits.Clear();
            panels = new List<string>();

            foreach (var element_loopVariable in SelectionExtension.SelectionElements(uiDocument.Selection, document))
            {
                element = element_loopVariable;

                // skip view elements
                if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_Views)
                    continue;

                elSystem = element.GetElectricalSystem();
                if (elSystem != null)
                {
                    projectCircuit = new CRevProjectCircuit(elSystem);
                    if (!m_circuits.Contains(projectCircuit))
                    {
                        m_circuits.Add(projectCircuit);
                    }

                    if (!string.IsNullOrEmpty(projectCircuit.panelName) && !(panels.Contains(projectCircuit.panelName)))
                    {
                        panels.Add(projectCircuit.panelName);
                    }
                    continue;
                }

                dataRow = element as FamilyInstance;
                if (dataRow != null && CRevSchematicCircuit.isSchematicCircuit(dataRow))
                {
                    // The row is created with an empty panel name, so its panel is not added to
                    // panels and its sheets are not searched below.
                    oCRscTemp1 = new CRevSchematicCircuit(dataRow, "");
                    m_circuits.Add(oCRscTemp1);
                    oCrpcTemp1 = oCRscTemp1.getLinkedCircuit();
                    if (oCrpcTemp1 != null)
                    {
                        m_circuits.Add(oCrpcTemp1);
                    }
                }
            }

            if (m_circuits.Count == 0)
            {
                return false;
            }

            // Only panels of directly selected project circuits are searched, so picking a project
            // circuit also brings in the schematic rows linked to it on its panel's sheets.
            if (panels.Count > 0)
            {
                List<CRevSchematicCircuit> circuits = new List<CRevSchematicCircuit>();
                if (fetchSchematicCircuits(panels, ref circuits))
                {
                    foreach (var circuit in circuits)
                    {
                        linkedProjectCircuit = circuit.getLinkedCircuit();
                        if (linkedProjectCircuit != null)
                        {
                            if (m_circuits.Contains(linkedProjectCircuit))
                            {
                                m_circuits.Add(circuit);
                            }
                        }
                    }
                }
            }

            foreach (var circuit in m_circuits)
            {
                // The first circuit without edit permission ends the method with false and leaves
                // m_selectedCircuits as it was; m_circuits keeps the collected circuits.
                if (!circuit.PermissionToEdit)
                {
                    PermissionToEdit = false;
                    return false;
                }
            }
            // From here selectedCircuits and circuits are the same list instance.
            m_selectedCircuits = m_circuits;
            status = true;

            return status;
        }

        /// <summary>
        /// Finds the next circuit number on panelName that no collected circuit already uses, by
        /// asking CRevCircuitNumber.getCircuitNumber for candidates under ruleName until one is
        /// free. The ref indices come back holding the values that were current before the call
        /// that produced the returned number. Returns false as soon as getCircuitNumber fails,
        /// leaving circuitNumber unchanged.
        /// </summary>
        public bool getNextFreeNumber(string panelName, string ruleName, ref string circuitNumber, ref int prefixIndex, ref int suffixIndex, ref int runningNumber)
        {
            CRevCircuit tmpCircuit;
            int runningNumber1;
            List<string> numbersInPanel;

            string number = null;
            numbersInPanel = null;
            tmpCircuit = null;

            number = circuitNumber;
            int prefixIndex1 = prefixIndex;
            int suffixIndex1 = suffixIndex;

            runningNumber1 = runningNumber;

            numbersInPanel = new List<string>();

            // Only numbers of circuits in m_circuits are checked, so numbers used by circuits that
            // were never collected are not treated as taken; the comparison is exact string
            // equality.
            foreach (var tmpCircuit_loopVariable in circuits)
            {
                tmpCircuit = tmpCircuit_loopVariable;
                if (tmpCircuit.panelName.Equals(panelName) && !(string.IsNullOrEmpty(tmpCircuit.number)))
                {
                    numbersInPanel.Add(tmpCircuit.number);
                }
            }

            while (true)
            {
                // The values in force before this call are saved to the caller's refs first, so on
                // a break the refs describe the state that generated the returned number;
                // runningNumber is copied only while it is not negative.
                prefixIndex = prefixIndex1;
                suffixIndex = suffixIndex1;
                if (runningNumber1 >= 0)
                    runningNumber = runningNumber1;

                if (!CRevCircuitNumber.getCircuitNumber(document, ruleName, ref number, ref prefixIndex1, ref suffixIndex1, ref runningNumber1))
                {
                    return false;
                }
                else if (runningNumber1 < 0)
                {
                    // When the running number turns negative, the refs take the post-call indices
                    // and one more candidate is generated and returned without checking it against
                    // numbersInPanel.
                    prefixIndex = prefixIndex1;
                    suffixIndex = suffixIndex1;
                    if (!CRevCircuitNumber.getCircuitNumber(document, ruleName, ref number, ref prefixIndex1, ref suffixIndex1, ref runningNumber1))
                    {
                        return false;
                    }
                    break;
                }
                else if (!numbersInPanel.Contains(number))
                {
                    // Example: used numbers "1" and "2", candidates "1", "2", "3": the loop runs
                    // three times and returns "3".
                    break;
                }
            }
            circuitNumber = number;

            return true;
        }
        #region internals 

        // Getter for the internal list of the selected circuits from the GUI
        internal List<CRevCircuit> selectedCircuits
        {
            // Null until checkPreselection succeeds; afterwards it is the same list instance as
            // circuits.
            get { return m_selectedCircuits; }
        }

        // Getter for the internal list of the collected circuits
        internal List<CRevCircuit> circuits
        {
            get { return m_circuits; }
        }

        // Internal method links schematic circuit to a project circuit
        internal bool linkCircuitsFromProject(CRevProjectCircuit projectCircuit, CRevSchematicCircuit sheetCircuit)
        {
            // If createLink fails, the method returns before Commit and the disposed transaction
            // rolls back, including any spare circuit createLink deleted. On success the schematic
            // side's setParamsInLink receives the project circuit inside the same transaction.
            using (var transaction = new Transaction(document, "Link selected circuits"))
            {
                transaction.Start();
                if (!createLink(projectCircuit, sheetCircuit))
                {
                    return false;
                }
                sheetCircuit.setParamsInLink(projectCircuit, transaction);
                transaction.Commit();
            }

            return true;
        }

        // Internal method links project circuit to a schematic circuit
        internal bool linkCircuitsFromSchema(CRevProjectCircuit projectCircuit, CRevSchematicCircuit sheetCircuit)
        {
            // Same steps as linkCircuitsFromProject, except that the project side's
            // setParamsInLink is called with the schematic circuit.
            using (var transaction = new Transaction(document, "Link selected circuits"))
            {
                transaction.Start();
                if (!createLink(projectCircuit, sheetCircuit))
                {
                    return false;
                }
                projectCircuit.setParamsInLink(sheetCircuit, transaction);
                transaction.Commit();
            }
            return true;
        }

        // Method removes model link between circuits
        internal bool removeLinks()
        {
            // For each selected circuit with a link, resets MC_ModelCircuit on the electrical
            // system and the data row's parameters, then clears both in-memory link references.
            // When both partners are selected, the second finds linkedCircuit already null and is
            // skipped. Returns true and commits only if at least one link was removed.
            CRevCircuit tmpCircuit;
            bool status;

            tmpCircuit = null;
            ElectricalSystem sheetCircuit;
            FamilyInstance dataRowInstance = null;
            sheetCircuit = null;

            status = false;

            using (var transaction = new Transaction(document, "Remove link"))
            {
                transaction.Start();

                foreach (var tmpCircuit_loopVariable in selectedCircuits)
                {
                    tmpCircuit = tmpCircuit_loopVariable;
                    if (tmpCircuit.linkedCircuit != null)
                    {
                        dataRowInstance = null;
                        sheetCircuit = null;

                        // The pair is sorted into data row and electrical system by which side is
                        // the project circuit, so the casts assume every link joins one project
                        // circuit to one schematic circuit.
                        if (tmpCircuit.isProjectCircuit)
                        {
                            dataRowInstance = ((CRevSchematicCircuit)tmpCircuit.linkedCircuit).schematicRowInstance;
                            sheetCircuit = ((CRevProjectCircuit)tmpCircuit).electricalSystem;
                        }
                        else
                        {
                            dataRowInstance = ((CRevSchematicCircuit)tmpCircuit).schematicRowInstance;
                            sheetCircuit = ((CRevProjectCircuit)tmpCircuit.linkedCircuit).electricalSystem;
                        }

                        using (var paramSet = new CElementParameters(sheetCircuit))
                        {
                            paramSet.resetValue(CSharedParamId.MC_ModelCircuit);
                        }

                        if (!CRevSwbSchematicSheets.resetParameters(dataRowInstance))
                        {
                            // Returning here rolls back all parameter resets, but in-memory links
                            // already cleared for earlier circuits in this loop stay cleared.
                            return false;
                        }

                        tmpCircuit.linkedCircuit.linkedCircuit = null;
                        tmpCircuit.linkedCircuit = null;
                        status = true;
                    }
                }
                if (status)
                {
                    transaction.Commit();
                }
            }
            
            return status;
        }

        // Method inserts schematic rows between existing rows, number of new rows equals selected circuits
        internal bool insertCircuits(string panelName, int startRow)
        {
            // Only project circuits contribute rows; selected schematic circuits are ignored, and
            // a selection holding none returns false without calling insertRows.
            List<ElectricalSystem> circuits = null;
            CRevCircuit circuit = null;

            circuits = new List<ElectricalSystem>();

            foreach (var circuit_loopVariable in selectedCircuits)
            {
                circuit = circuit_loopVariable;
                if (circuit.isProjectCircuit)
                {
                    circuits.Add(((CRevProjectCircuit)circuit).electricalSystem);
                }
            }

            if (circuits.Count == 0)
            {
                return false;
            }

            return CRevSwbSchematicSheets.insertRows(document, panelName, startRow, circuits);
        }

        // Method moves selected circuits
        internal bool moveCircuits(string panelName, int startRow, int targetRow, int nRows)
        {
            // Passes straight through to CRevSwbSchematicSheets.moveRows; no transaction is opened
            // here.
            return CRevSwbSchematicSheets.moveRows(document, panelName, startRow, targetRow, nRows);
        }

        // Method resets schematic circuits to default rows
        internal bool resetCircuits(List<CRevCircuit> schematicCircuits)
        {
            // Every entry must be a schematic circuit; a non-schematic entry throws
            // InvalidOperationException and a failed reset returns false, and in both cases the
            // uncommitted transaction is rolled back on dispose, undoing earlier resets. An empty
            // list commits an empty transaction and returns true.
            CRevSchematicCircuit circuit;
            circuit = null;

            using (var transaction = new Transaction(document, "Reset circuits"))
            {
                transaction.Start();

                foreach (var circuit_loopVariable in schematicCircuits)
                {
                    circuit = circuit_loopVariable as CRevSchematicCircuit;
                    if (circuit == null)
                    {
                        throw new System.InvalidOperationException("Circuit is not a schematic circuit");
                    }

                    if (!CRevSwbSchematicSheets.resetParameters(circuit.schematicRowInstance))
                    {
                        return false;
                    }
                }
                transaction.Commit();
            }

            return true;
        }

        // Method delete schematic circuits
        internal void deleteCircuits(List<CRevCircuit> schematicCircuits)
        {
            // Clears every value of each schematic row through CRevSwbSchematicRow.clearAll and
            // breaks the in-memory link on both sides; a non-schematic entry throws
            // InvalidOperationException and rolls back the rows cleared before it.
            CRevCircuit selectedCircuit;
            selectedCircuit = null;
            CRevSchematicCircuit schCircuit = null;
            CRevSwbSchematicRow circuitRow = null;

            using (var transaction = new Transaction(document, "Delete circuits"))
            {
                transaction.Start();

                foreach (var selectedCircuit_loopVariable in schematicCircuits)
                {
                    selectedCircuit = selectedCircuit_loopVariable;
                    schCircuit = selectedCircuit as CRevSchematicCircuit;
                    if (schCircuit == null)
                    {
                        throw new System.InvalidOperationException("Circuit is not a schematic circuit");
                    }
                    circuitRow = new CRevSwbSchematicRow(schCircuit.schematicRowInstance);
                    circuitRow.clearAll();
                    if (selectedCircuit.linkedCircuit != null)
                    {
                        selectedCircuit.linkedCircuit.linkedCircuit = null;
                        selectedCircuit.linkedCircuit = null;
                    }
                }
                transaction.Commit();
            }
        }

        // Method collects all circuits linked to project circuits
        protected void findLinkedCircuits()
        {
            // Pairs each collected schematic circuit with the collected project circuit whose
            // circuitId equals the row's MC_Model_circuit_link value, setting linkedCircuit on
            // both. A missing or empty link value leaves the existing reference as it is, and when
            // several project circuits match the last one wins. Project circuits that were not
            // collected are never found, so their rows stay unlinked.
            CRevCircuit circuit, circuit2;
            FamilyInstance dataRow;

            string circuitLink;

            circuitLink = null;
            dataRow = null;
            circuit = null;

            foreach (var circuit_loopVariable in m_circuits)
            {
                circuit = circuit_loopVariable;
                if (!circuit.isProjectCircuit)
                {
                    circuitLink = null;
                    dataRow = ((CRevSchematicCircuit)circuit).schematicRowInstance;
                    bool found;
                    using (var dataRowParameters = new CElementParameters(dataRow))
                    {
                        found = dataRowParameters.tryGetValue("MC_Model_circuit_link", ref circuitLink);
                    }
                    if (found)
                    {
                        if (!string.IsNullOrEmpty(circuitLink))
                        {
                            foreach (var circuit2_loopVariable in m_circuits)
                            {
                                circuit2 = circuit2_loopVariable;
                                if (circuit2.isProjectCircuit && circuitLink == circuit2.circuitId)
                                {
                                    circuit.linkedCircuit = circuit2;
                                    circuit2.linkedCircuit = circuit;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Method fetches electrical systems and feeders from dataset
        protected void fetchSystems()
        {
            // The dataset fills systems and feeders separately; they are joined with systems
            // first, and because setCircuitProperties takes the first code match, a system wins
            // over a feeder with the same code. m_systems is replaced by a new list, not cleared.
            List<CRevSystemData> systems = null;
            List<CRevSystemData> feeders = null;

            systems = new List<CRevSystemData>();
            feeders = new List<CRevSystemData>();
            CRevSystem.getElectricalSystemsFromDataset(document, systems, feeders);
            m_systems = new List<CRevSystemData>();
            systems.AddRange(feeders);
            m_systems.AddRange(systems);
        }

        // Method created a model link between circuits and sets circuit ids to parameters
        protected bool createLink(CRevProjectCircuit projectCircuit, CRevSchematicCircuit sheetCircuit)
        {
            // Points the row's MC_Model_circuit_link at projectCircuit.circuitId and links both
            // objects in memory. A previous link target is looked up with
            // Document.GetElement(string), which resolves a unique id; if it is a Spare or Space
            // electrical system that may be edited, it is deleted. Any other previous target stays
            // in the document and is simply overwritten in the parameter.
            ElectricalSystem elSystem = null;
            string originalId = null;

            elSystem = null;

            using (var linkParameters = new CElementParameters(sheetCircuit.schematicRowInstance))
            {
                originalId = null;
                if (linkParameters.tryGetValue("MC_Model_circuit_link", ref originalId))
                {
                    if (!string.IsNullOrEmpty(originalId))
                    {
                        elSystem = document.GetElement(originalId) as ElectricalSystem;
                        if (elSystem != null)
                        {
                            if (elSystem.CircuitType == CircuitType.Spare || elSystem.CircuitType == CircuitType.Space)
                            {
                                if (ElementBase.PermissionToEditElement(document, elSystem.Id))
                                    document.Delete(elSystem.Id);
                            }
                        }
                    }
                }
                // A failed write returns false before the in-memory link is made, so objects and
                // parameters stay consistent; the caller's transaction then rolls back any
                // deletion above.
                if (!linkParameters.setValue("MC_Model_circuit_link", projectCircuit.circuitId))
                {
                    return false;
                }
            }

            projectCircuit.linkedCircuit = sheetCircuit;
            sheetCircuit.linkedCircuit = projectCircuit;

            return true;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Only the explicit Dispose path releases the native installation codes; a call with
        /// disposing false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseInstallationCodes();
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // GC.SuppressFinalize follows the standard dispose pattern, telling the runtime that
            // cleanup has already been done.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
