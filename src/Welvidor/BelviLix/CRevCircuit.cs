/*
 * Holds the editable data of one electrical circuit and keeps it in step with a second, linked
 * circuit object. Subclasses supply the storage: readParameters fills the properties from a model
 * element, saveParameters and saveNumber write them back, and circuitId drives equality and
 * hashing. setParamsInLink merges two linked circuits field by field, letting the linked side win
 * wherever it already has a value, then writes both sides inside the caller's transaction.
 * saveNumberToProject instead opens its own transaction and writes only the circuit number, to
 * this circuit and to the linked one. getCircuitWireType and getSymbolModel are lookups into the
 * Revit document.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Two circuits compare equal when their circuitId strings match; because the base circuitId is
    /// an empty string, all instances of a subclass that does not override it compare equal to one
    /// another.
    /// </summary>
    public abstract class CRevCircuit : IEquatable<CRevCircuit>
    {
        // Circuit parameters
        private string m_circuitOrderNo = null;
        private string m_wireType = null;                        // PD
        private string m_elvWireType = null;
        private string m_installationCode = null;                // IC
        private string m_installationCodeDescription = null;     
        private int m_numberOfTrays = 0;
        private int m_numberOfTouchingCircuits = 0;
        private string m_circuitType = null;
        private string m_description1 = null;                      // N1
        private string m_description2 = null;                      // N2
        private string m_description3 = null;                      // N3
        private string m_overload = null;                          // GV
        private string m_faultCurrent = null;                      // GF
        private string m_manufacturer = null;
        private string m_tripUnit = null;
        private string m_deviceDesc = null;
        /// <summary>
        /// Zero means no rating: setParamsInLink treats a linked rating of 0 as empty and copies
        /// this circuit's rating into it.
        /// </summary>
        private double m_rating = 0;                             // GI
        private string m_symbolId = null;
        private string m_loadName = null;          // LN
        private string m_comments = null;          // RC
        private string m_notes = null;               // N4
        private string m_OV1 = null;                 // O1
        private string m_OV2 = null;                 // O2
        private string m_OV3 = null;                 // O3
        private string m_OV4 = null;                 // O4
        private string m_number = null;            // GN
        private string m_sheetNumber = null;
        private string m_SystemCode = null;
        private string m_SystemName = null;

        private bool m_isProjectCircuit = false;           // FALSE = circuit is from schematics, TRUE = circuit is from project
        private FamilyInstance m_panel = null;
        private string m_panelName = null;

        /// <summary>
        /// The other side of a schematic/project pair; CRevSchematicCircuit.getLinkedCircuit sets
        /// it on both objects, and saveNumberToProject also writes the number to it when it is not
        /// null.
        /// </summary>
        private CRevCircuit m_linkedCircuit = null;       // linked circuit class

        private bool m_isFeeder = false;    // TRUE = feeder row in schematics
        
        // auxilary variables
        protected Document m_document = null;
        
        /// <summary>
        /// The schematic implementation writes the number to the element at once rather than
        /// waiting for saveParameters, so it needs an open transaction; saveNumberToProject and
        /// setParamsInLink both call it inside one.
        /// </summary>
        public abstract void saveNumber(string value);

        /// <summary>
        /// Fills the properties from the backing element; refresh only calls this, and
        /// setParamsInLink calls it on the linked circuit before comparing values.
        /// </summary>
        public abstract void readParameters();

        /// <summary>
        /// Writes the in-memory properties back inside the caller's transaction ta;
        /// keepExistinSymbol set to true keeps the element's current symbol instead of replacing it
        /// from symbolId.
        /// </summary>
        public abstract bool saveParameters(Transaction ta, bool keepExistinSymbol);

        public abstract bool isELVCircuit();

        public string circuitOrderNo { get { return m_circuitOrderNo; } set { m_circuitOrderNo = value; } }
        public string wireType { get { return m_wireType; } set { m_wireType = value; } }
        public string ELVWireType { get { return m_elvWireType;  } set { m_elvWireType = value; } }
        public string installationCode { get { return m_installationCode; } set { m_installationCode = value; } }
        public string installationCodeDescription { get { return m_installationCodeDescription; } set { m_installationCodeDescription = value; } }
        public int numberOfTrays { get { return m_numberOfTrays; } set { m_numberOfTrays = value; } }
        public int numberOfTouchingCircuits { get { return m_numberOfTouchingCircuits; } set { m_numberOfTouchingCircuits = value; } }
        public string circuitType { get { return m_circuitType; } set { m_circuitType = value; } }        
        public string description1 { get { return m_description1; } set { m_description1 = value; } }
        public string description2 { get { return m_description2; } set { m_description2 = value; } }
        public string description3 { get { return m_description3; } set { m_description3 = value; } }        
        public string overload { get { return m_overload; } set { m_overload = value; } }
        public string faultCurrent { get { return m_faultCurrent; } set { m_faultCurrent = value; } }
        public string manufacturer { get { return m_manufacturer; } set { m_manufacturer = value; } }
        public string tripUnit { get { return m_tripUnit; } set { m_tripUnit = value; } }
        public string deviceDesc { get { return m_deviceDesc; } set { m_deviceDesc = value; } }
        public double rating { get { return m_rating; } set { m_rating = value; } }
        public string symbolId { get { return m_symbolId; } set { m_symbolId = value; } }
        public string loadName { get { return m_loadName; } set { m_loadName = value; } }
        public string comments { get { return m_comments; } set { m_comments = value; } }
        public string notes { get { return m_notes; } set { m_notes = value; } }
        public string OV1 { get { return m_OV1; } set { m_OV1 = value; } }
        public string OV2 { get { return m_OV2; } set { m_OV2 = value; } }
        public string OV3 { get { return m_OV3; } set { m_OV3 = value; } }
        public string OV4 { get { return m_OV4; } set { m_OV4 = value; } }
        public string number { get { return m_number; } set { m_number = value; } } 
        public string sheetNumber { get { return m_sheetNumber; } set { m_sheetNumber = value; } }
        public string SystemCode { get { return m_SystemCode; } set { m_SystemCode = value; } }
        public string SystemName { get { return m_SystemName; } set { m_SystemName = value; } }
        public bool isProjectCircuit { get { return m_isProjectCircuit; } set { m_isProjectCircuit = value; } }        
        public FamilyInstance panel { get { return m_panel; } set { m_panel = value; } }
        public string panelName { get { return m_panelName; } set { m_panelName = value; } }        
        public CRevCircuit linkedCircuit { get { return m_linkedCircuit; } set { m_linkedCircuit = value; } }        
        public bool isFeeder { get { return m_isFeeder; } set { m_isFeeder = value; } }        
        /// <summary>
        /// Identity used by Equals and GetHashCode; subclasses override it with the id of their
        /// element.
        /// </summary>
        public virtual string circuitId { get { return string.Empty; } }
        /// <summary>
        /// No edit permission unless a subclass overrides this.
        /// </summary>
        public virtual bool PermissionToEdit { get { return false; } }
        /// <summary>
        /// Auto-property with no backing field; the schematic constructor starts it at false.
        /// </summary>
        public bool isPreselected
        {
            get; set;
        }

        #region Interface IEquatable

        /// <summary>
        /// Rejects null and objects that are not circuits, then hands off to the typed Equals, so
        /// comparison always ends at circuitId.
        /// </summary>
        public override bool Equals(object o)
        {
            CRevCircuit other = null;

            if (o == null) 
                return false;
            
            other = o as CRevCircuit;
            if (other == null) 
                return false;

            return Equals(other);
        }

        public virtual bool Equals(CRevCircuit o)
        {
            if (o == null)
            {
                return false;
            }
            // Compares by circuitId only, so two separate wrapper objects over the same element
            // are equal; circuitId must not be null here, or the call throws.
            bool bRet = circuitId.Equals(o.circuitId);
            GC.KeepAlive(this);
            return bRet;
        }        
  
        public override int GetHashCode()
        {
            // Hashes the same circuitId that Equals compares, so equal circuits land in the same
            // hash bucket.
            int nRet = circuitId.GetHashCode();
            GC.KeepAlive(this);
            return nRet;
        }

        #endregion

        /// <summary>
        /// Passes the caller's pointer to CRevMcsSymbol.findSymbolModel; the caller owns the
        /// CMcSymbolModel storage and must keep it valid for the whole call.
        /// </summary>
        public static unsafe bool getSymbolModel(Document document, string id, CMcSymbolModel *symbol)
        {
            return CRevMcsSymbol.findSymbolModel(document, id, symbol);
        }

        public unsafe bool getSymbolModel(CMcSymbolModel *symbol)
        {
            // Looks up this circuit's own symbolId in the document that the subclass stored in
            // m_document.
            bool bRet = getSymbolModel(m_document, symbolId, symbol);
            GC.KeepAlive(this);
            return bRet;
        }

        /// <summary>
        /// Returns null for a null system, and for an ELV system whose wire type parameter is
        /// missing, null or matches no wire type; otherwise returns a WireType element.
        /// </summary>
        public static WireType getCircuitWireType(ElectricalSystem es)
        {
            WireType wt = null;
            string type = null;
            System.Collections.Generic.List<ElementType> list = null;

            if (es == null)
                return null;

            wt = null;
            // ELV systems name their wire type in the MC_Cable_wire_type shared parameter, while
            // other systems expose it directly through WireType.
            if (es.IsELVCircuit() == true)
            {
                type = null;
                if ((CElementParameters.tryGetValue<string>(es, CSharedParamId.MC_Cable_wire_type, ref type) == true) && (type != null) && (es.Document != null))
                {
                    // Looks up wire-category element types using the parameter text; when the list
                    // has more than one entry, the first one is taken.
                    list = ElementIter.ElementTypes(es.Document, BuiltInCategory.OST_Wire, type);
                    if (list.Count > 0)
                        wt = (WireType)list[0];
                }
            }
            else
            {
                wt = es.WireType;
            }

            return wt; 
        }

        // circuit refresh
        public void refresh()
        {
            // Re-reads the properties through the subclass's readParameters; the schematic
            // saveParameters ends with this call.
            readParameters();
        }

        // save circuit number to project and to panel schedule if exists
        public void saveNumberToProject(string value)
        {
            // The transaction is started and committed here, so this method must be called while
            // no other transaction is open on m_document.
            Transaction ta = null;

            using (Transaction t = new Transaction(m_document, "Set circuit parameters"))
            {
                ta = t;
                ta.Start();
            
                // Writes this circuit first and then the linked one, so both sides carry the same
                // number when the single commit below runs.
                saveNumber(value);
                if (linkedCircuit != null)
                    linkedCircuit.saveNumber(value);

                // If either saveNumber throws, Commit is never reached and the using block
                // disposes the transaction uncommitted, so neither number is kept.
                ta.Commit();
            }
            GC.KeepAlive(this);
        }

        // save circuit properties to both circuits in schematics and project
        public void setParamsInLink(CRevCircuit linkedCircuit, Transaction ta)
        {
            // Without a linked circuit nothing is merged or saved; throughout this method the
            // parameter is used, not the linkedCircuit property it shadows.
            if (linkedCircuit == null)
                return;

            // Reloads the linked circuit from its element so the checks below compare against its
            // stored values; this circuit's in-memory values are used as they stand, unsaved edits
            // included.
            linkedCircuit.readParameters();

            // save circuit numbers
            if (string.IsNullOrEmpty(linkedCircuit.number))
            {
                // Each field follows one rule: a non-empty value on the linked side wins,
                // otherwise this circuit's value is pushed across. The number differs from the
                // other fields because saveNumber writes it to the element immediately.
                linkedCircuit.saveNumber(number);
            }
            else
            {
                saveNumber(linkedCircuit.number);
            }
            
            // save wire type
            if (string.IsNullOrEmpty(linkedCircuit.wireType))
            {
                // Example: linked wireType empty and this one "X" gives linked "X"; linked "Y" and
                // this one "X" gives this "Y". These assignments only change memory and reach the
                // elements in the saveParameters calls at the end.
                linkedCircuit.wireType = wireType;
            }
            else
            {
                wireType = linkedCircuit.wireType;
            }

            // save installation code
            if (string.IsNullOrEmpty(linkedCircuit.installationCode))
            {   linkedCircuit.installationCode = installationCode;
            }
            else
            {
                installationCode = linkedCircuit.installationCode;
            }

            // installation code description (only in project)
            if (String.IsNullOrEmpty(linkedCircuit.installationCodeDescription))
            { linkedCircuit.installationCodeDescription = installationCodeDescription; 
            }
            else
            { installationCodeDescription = linkedCircuit.installationCodeDescription; }

            // save circuit type
            if (string.IsNullOrEmpty(linkedCircuit.circuitType))
            {
                linkedCircuit.circuitType = circuitType;
            }
            else
            {
                circuitType = linkedCircuit.circuitType;
            }

            // save description 1
            if (string.IsNullOrEmpty(linkedCircuit.description1))
            {
                linkedCircuit.description1 = description1;
            }
            else
            {
                description1 = linkedCircuit.description1;
            }

            // save description 2
            if (string.IsNullOrEmpty(linkedCircuit.description2))
            {
                linkedCircuit.description2 = description2;
            }
            else
            {
                description2 = linkedCircuit.description2;
            }

            // save description 3
            if (string.IsNullOrEmpty(linkedCircuit.description3))
            {
                linkedCircuit.description3 = description3;
            }
            else
            {
                description3 = linkedCircuit.description3;
            }

            // save overload
            if (string.IsNullOrEmpty(linkedCircuit.overload))
            {
                linkedCircuit.overload = overload;
            }
            else
            {
                overload = linkedCircuit.overload;
            }

            // save fault current
            if (string.IsNullOrEmpty(linkedCircuit.faultCurrent))
            {
                linkedCircuit.faultCurrent = faultCurrent;
            }
            else
            {
                faultCurrent = linkedCircuit.faultCurrent;
            }

            // save manufacturer
            if (string.IsNullOrEmpty(linkedCircuit.manufacturer))
            {
                linkedCircuit.manufacturer = manufacturer;
            }
            else
            {
                manufacturer = linkedCircuit.manufacturer;
            }

            // save trip unit
            if (string.IsNullOrEmpty(linkedCircuit.tripUnit))
            {
                linkedCircuit.tripUnit = tripUnit;
            }
            else
            {
                tripUnit = linkedCircuit.tripUnit;
            }

            // save device description
            if (string.IsNullOrEmpty(linkedCircuit.deviceDesc))
            {
                linkedCircuit.deviceDesc = deviceDesc;
            }
            else
            {
                deviceDesc = linkedCircuit.deviceDesc;
            }

            // save symbol id and rating
            bool bSymbol = false;
            // The symbol uses the same rule, but bSymbol also records whether the linked circuit
            // already had a symbol, so that it can keep that symbol when saved.
            if (string.IsNullOrEmpty(linkedCircuit.symbolId))
            {
                linkedCircuit.symbolId = symbolId;
            }
            else
            {
                symbolId = linkedCircuit.symbolId;
                bSymbol = true;
            }

            // Rating is a double, so zero stands in for empty: a linked rating of 0 takes this
            // circuit's rating, and any other linked value overwrites this one.
            if (linkedCircuit.rating == 0)
            {
                linkedCircuit.rating = rating;
            }
            else
            {
                rating = linkedCircuit.rating;
            }
            
            // load name
            if (string.IsNullOrEmpty(linkedCircuit.loadName))
            {
                linkedCircuit.loadName = loadName;
            }
            else
            {
                loadName = linkedCircuit.loadName;
            }


            // remark
            if (string.IsNullOrEmpty(linkedCircuit.comments))
            {
                linkedCircuit.comments = comments;
            }
            else
            {
                comments = linkedCircuit.comments;
            }


            // note
            if (string.IsNullOrEmpty(linkedCircuit.notes))
            {
                linkedCircuit.notes = notes;
            }
            else
            {
                notes = linkedCircuit.notes;
            }

            
            // overview 1
            if (string.IsNullOrEmpty(linkedCircuit.OV1))
            {
                linkedCircuit.OV1 = OV1;
            }
            else
            {
                OV1 = linkedCircuit.OV1;
            }


            // overview 2
            if (string.IsNullOrEmpty(linkedCircuit.OV2))
            {
                linkedCircuit.OV2 = OV2;
            }
            else
            {
                OV2 = linkedCircuit.OV2;
            }
            
            // overview 3
            if (string.IsNullOrEmpty(linkedCircuit.OV3))
            {
                linkedCircuit.OV3 = OV3;
            }
            else
            {
                OV3 = linkedCircuit.OV3;
            }
            
            // overview 4
            if (string.IsNullOrEmpty(linkedCircuit.OV4))
            {
                linkedCircuit.OV4 = OV4;
            }
            else
            {
                OV4 = linkedCircuit.OV4;
            }

            // system code
            if (string.IsNullOrEmpty(linkedCircuit.SystemCode))
            {
                linkedCircuit.SystemCode = SystemCode;
            }
            else
            {
                SystemCode = linkedCircuit.SystemCode;
            }

            // system name
            if (string.IsNullOrEmpty(linkedCircuit.SystemName))
            {
                // Properties this method does not handle, such as ELVWireType, numberOfTrays,
                // circuitOrderNo and sheetNumber, keep separate values on the two circuits.
                linkedCircuit.SystemName = SystemName;
            }
            else
            {
                SystemName = linkedCircuit.SystemName;
            }

            // save parameters

            this.saveParameters(ta, false);
            // This circuit saves with keepExistinSymbol false so its symbol is matched to the
            // merged symbolId, while the linked circuit keeps its own symbol when it supplied the
            // id. Both writes go into the caller's transaction ta, which must already be open.
            linkedCircuit.saveParameters(ta, bSymbol);

            GC.KeepAlive(this);
        }

    }
}
