/*
 * Wraps one schematic row annotation instance as a circuit, mapping its short-named instance
 * parameters, such as PD, GN and N1, to the shared circuit properties, and keeping the circuit
 * type in storage handled by CRevElementSettings. The constructor loads everything at once through
 * readParameters. saveParameters writes the values back, replaces or refreshes the row's symbol
 * through CRevSwbSchematicRow, and then reads everything again. getLinkedCircuit follows the row's
 * stored link to a project ElectricalSystem and joins the two circuit objects in both directions,
 * so setParamsInLink can merge them.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public class CRevSchematicCircuit : CRevCircuit, IDisposable
    {
        private FamilyInstance m_schematicRowInstance;         // instance
        /// <summary>
        /// Storage settings for the row instance; readParameters loads them and saveParameters
        /// writes the circuit type to them.
        /// </summary>
        private CRevElementSettings m_extStorage;

        // schematic instance of the circuit, name of SWB
        public CRevSchematicCircuit(FamilyInstance circuitInSchematic, string swbName)
        {
            // The row instance is required because every other member reads its parameters, ids or
            // document from it.
            if (circuitInSchematic == null) throw new System.ArgumentNullException("circuitInSchematic");

            isProjectCircuit = false;
            schematicRowInstance = circuitInSchematic;
            panelName = swbName;
            linkedCircuit = null;
            // The storage and the document are assigned before readParameters runs, because
            // readParameters loads the storage straight away.
            m_extStorage = new CRevElementSettings(circuitInSchematic);
            // Starts as an empty string so number is not null when the row has no GN parameter.
            number = "";
            m_document = circuitInSchematic.Document;
            isPreselected = false;
            isFeeder = false;
            
            readParameters();
        }

        public FamilyInstance schematicRowInstance
        {
            get { return m_schematicRowInstance; }
            set { m_schematicRowInstance = value; }
        }
        
        public override bool PermissionToEdit
        {
            get
            {
                // Asks ElementBase whether the row instance may be edited in this document.
                bool bRet = ElementBase.PermissionToEditElement(m_document, m_schematicRowInstance.Id);
                GC.KeepAlive(this);
                return bRet;
            }
        }

        public override string circuitId
        {
            get
            {
                // The row's UniqueId, so equality and hashing follow the annotation element rather
                // than the wrapper object.
                string sRet = m_schematicRowInstance.UniqueId;
                GC.KeepAlive(this);
                return sRet;
            }
        }

        public override void readParameters()
        {
            CRevSwbSchematicRow row = null;
            string sVal = null;

            // Loads the stored settings first so the circuit type lookup further down sees the
            // element's current data.
            m_extStorage.load();

            using (CElementParameters pars = new CElementParameters(m_schematicRowInstance))
            {
                // get cable/wite type
                if (pars.tryGetValue<string>("PD", ref sVal)==true)
                {
                    // A value is taken only when tryGetValue succeeds; otherwise the property
                    // keeps what it held, which on a refresh is the previous value.
                    wireType = sVal;
                }

                if (pars.tryGetValue<string>("IC", ref sVal) == true)
                {
                    installationCode = sVal;                    
                }

                if (pars.tryGetValue<string>("GN", ref sVal) == true)
                {
                    number = sVal;                    
                }

                if (pars.tryGetValue<string>("N1", ref sVal) == true)
                {
                    description1 = sVal;                    
                }

                if (pars.tryGetValue<string>("N2", ref sVal) == true)
                {
                    description2 = sVal;
                }

                if (pars.tryGetValue<string>("N3", ref sVal) == true)
                {
                    description3 = sVal;
                }

                if (pars.tryGetValue<string>("GV", ref sVal) == true)
                {
                    overload = sVal;
                }

                // Rating is the one value read as a number rather than as text.
                double val = 0;
                if (pars.tryGetValue<double>("GI", ref val) == true)
                {
                    rating = val;
                }

                if (pars.tryGetValue<string>("GF", ref sVal) == true)
                {
                    faultCurrent = sVal;
                }

                // LN is preferred, and RL is read only when LN cannot be read; saveParameters
                // writes the same load name to both.
                if (pars.tryGetValue<string>("LN", ref sVal) == true)
                {
                    loadName = sVal;
                }
                else
                {
                    if (pars.tryGetValue<string>("RL", ref sVal) == true)
                        loadName = sVal;
                }
                
                if (pars.tryGetValue<string>("N4", ref sVal) == true)
                {
                    notes = sVal;                    
                }

                if (pars.tryGetValue<string>("RC", ref sVal) == true)
                {
                    comments = sVal;                    
                }

                if (pars.tryGetValue<string>("O1", ref sVal) == true)
                {
                    OV1 = sVal;                    
                }

                if (pars.tryGetValue<string>("O2", ref sVal) == true)
                {
                    OV2 = sVal;
                }

                if (pars.tryGetValue<string>("O3", ref sVal) == true)
                {
                    OV3 = sVal;
                }

                if (pars.tryGetValue<string>("O4", ref sVal) == true)
                {
                    OV4 = sVal;
                }

                // The symbol id comes from the row's base symbol, not from a parameter.
                row = new CRevSwbSchematicRow(schematicRowInstance);
                symbolId = row.baseSymbolId;

                // circuit type
                sVal = m_extStorage.value("MC_Circuit_type");
                // A missing stored circuit type leaves circuitType unchanged.
                if (sVal != null)
                {
                    circuitType = sVal;
                }

                // ELV and not schematics
                ELVWireType = null;
                // These properties have no counterpart on a schematic row and are cleared on every
                // read, so in setParamsInLink the empty value here is filled from the other
                // circuit.
                SystemCode = null;
                SystemName = null;
                manufacturer = null;
                tripUnit = null;
                deviceDesc = null;
            }

        }

        public override bool saveParameters(Transaction ta, bool keepExistinSymbol)
        {
            CRevSwbSchematicRow row = null;

            using (CElementParameters pars = new CElementParameters(m_schematicRowInstance))
            {
                // Writes every mapped parameter except GN, which only saveNumber writes.
                pars.setValue<string>("PD", wireType);
                pars.setValue<string>("IC", installationCode);
                pars.setValue<string>("N1", description1);
                pars.setValue<string>("N2", description2);
                pars.setValue<string>("N3", description3);
                pars.setValue<string>("GV", overload);
                pars.setValue<double>("GI", rating);
                pars.setValue<string>("GF", faultCurrent);
                pars.setValue<string>("LN", loadName);
                pars.setValue<string>("RL", loadName);
                pars.setValue<string>("N4", notes);
                pars.setValue<string>("RC", comments);
                pars.setValue<string>("O1", OV1);
                pars.setValue<string>("O2", OV2);
                pars.setValue<string>("O3", OV3);
                pars.setValue<string>("O4", OV4);

                row = new CRevSwbSchematicRow(schematicRowInstance);

                // With keepExistinSymbol the current symbol stays and is only refreshed from the
                // row's values.
                if (keepExistinSymbol == true)
                {
                    row.updateSymbolsByRow();
                }
                else
                {
                    // A requested symbol equal to the current base symbol is only refreshed;
                    // otherwise the old base symbol is removed and a new one is created inside ta
                    // when symbolId is not empty. An empty symbolId therefore leaves the row with
                    // no base symbol.
                    if (row.baseSymbolId.Equals(symbolId) == true)
                    {
                        row.updateSymbolsByRow(); // no symbol change
                    }
                    else
                    {
                        row.clearBaseSymbol();
                        if (symbolId.Length > 0)
                        {
                            if (row.createSymbol(symbolId, ta, false) == false)
                            {
                                GC.KeepAlive(this);
                                // Returning here skips saving the circuit type and the final
                                // refresh.
                                return false;
                            }
                        }
                    }
                }

                // save circuit type to document's storage
                m_extStorage.setValue("MC_Circuit_type", circuitType);
                // Saved without committing, so the change becomes part of the caller's
                // transaction.
                m_extStorage.saveWithoutCommit();

                // Reads the row again so the properties match what was stored, including the new
                // base symbol id.
                refresh();
                return true;
            }
        }

        public override void saveNumber(string value)
        {
            // Updates the in-memory number and the GN parameter; this changes the element, so it
            // needs an open transaction.
            number = value;

            using (CElementParameters pars = new CElementParameters(m_schematicRowInstance))
            {
                pars.setValue<string>("GN", value);
            }

            CRevSwbSchematicRow row = new CRevSwbSchematicRow(m_schematicRowInstance);
            // The row's symbols are refreshed only when the row has a symbol id, which brings them
            // up to date with the changed row.
            if (symbolId.Length > 0)
            {
                row.updateSymbolsByRow();
            }
            GC.KeepAlive(this);
        }

        public static bool isSchematicCircuit(FamilyInstance instance)
        {
            // Only generic annotation instances whose row type is DataRow or FeederRow count as
            // schematic circuits.
            if (instance.Category.Id.GetCategoryValue() != BuiltInCategory.OST_GenericAnnotation)
                return false;

            CRevSwbSchematicRowType type = CRevSwbSchematicSheets.rowType(instance);
            if ((type == CRevSwbSchematicRowType.DataRow) || (type == CRevSwbSchematicRowType.FeederRow))
                return true;

            return false;
        }

        // return project circuit connected to this schematic one (bi-directional linking) - when some of the project circuit parameter has been changed 
        public CRevProjectCircuit getLinkedCircuit()
        {
            CRevProjectCircuit cicuit = null;
            ElectricalSystem electricalSystem = null;
            Element elem = null;
            string circuitLink = null;
            bool bFound = false;

            cicuit = null;
            circuitLink = null;

            using (CElementParameters pars = new CElementParameters(schematicRowInstance))
            {

                // The link parameter holds a string id, which Document.GetElement(string) resolves
                // as a UniqueId.
                bFound = pars.tryGetValue<string>("MC_Model_circuit_link", ref circuitLink);
            }

            if ((bFound == true) && (string.IsNullOrEmpty(circuitLink) == false))
            {
                elem = m_document.GetElement(circuitLink);
                if (elem != null)
                {
                    electricalSystem = elem as ElectricalSystem;
                    if (electricalSystem != null)
                    {
                        // Each call builds a new project circuit object and links it in both
                        // directions; when nothing is found, null is returned and the existing
                        // linkedCircuit is left unchanged.
                        cicuit = new CRevProjectCircuit(electricalSystem);
                        cicuit.linkedCircuit = this;
                        linkedCircuit = cicuit;
                    }
                }
            }

            return cicuit;
        }


        public override bool isELVCircuit()
        {
            // A schematic row is never treated as an ELV circuit.
            return false;
        }

        #region IDispoableFract

        /// <summary>
        /// Releases nothing in this class; derived classes can override it to do so.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
