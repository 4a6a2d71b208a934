/*
 * Holds product properties that read from and write to Revit elements: a direction value taken
 * from the first piping connector's orientation, an operation-area switch that publishes a
 * message, and a system property that attaches a connector to an existing or newly created MEP
 * system. The system property records the last system type and system id for each systemTypeQpd in
 * a static table shared by all instances, and later instances with no explicit default fall back
 * to it. Property groups collect properties under a localized name and sort by numeric group type.
 * The specialized groups rebuild their property list from typed slots on every read.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Geometry;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.BelviLix.ViewModels;
using System.Linq;

namespace Welvidor.BelviLix
{
  // Defines the assignment direction of a piece of equipment w.r.t. the connector it is attached to
  public class CRevProductDirectionProperty : CRevProductParameterProperty<int>
  {
    /// <summary>
    /// Each member is a distinct bit. readValueFrom produces exactly one of them, or 0 when there
    /// is no piping connector or its direction passes none of the three tests.
    /// </summary>
    public enum DirectionFlag
    {
      Up = 0x01,
      Down = 0x02,
      Sideways = 0x04
    }

    /// <summary>
    /// Product that performs the rotation in applyToElement; set once by the constructor.
    /// </summary>
    private CRevProduct m_product;

    public CRevProductDirectionProperty(string titleStr, CRevProduct product)
      : base(titleStr)
    {
      m_product = product;

    }

    /// <summary>
    /// Wraps the element in a CRevProductElement and returns the product's rotate result for this
    /// property unchanged.
    /// </summary>
    public override bool applyToElement(Element element)
    {
      return m_product.rotate(new CRevProductElement(element), this);
    }

    // Read value from instance.
    public bool readValueFrom<T>(CRevElement instanceElem, ref T value)
    {
      // Allowed values are the ids of this property's input list, narrowed to short. Their order
      // matters because the first id is the fallback below.
      List<short> m_allowedValues = new List<short>();
      foreach (CRevInputSimpleListProperty inputValue in this.inputValues)
      {
        m_allowedValues.Add((short)inputValue.id);
      }

      short v = default(short);

      // Only the first piping-domain end connector is inspected. The tests run in order, so a
      // horizontal direction gives Sideways before either vertical test is tried.
      CRevConnector degreesEnd = null;
      if (instanceElem.endConnectors.connectorsByDomain(Domain.DomainPiping).size > 0)
      {
        degreesEnd = instanceElem.endConnectors.connectorsByDomain(Domain.DomainPiping).connectorAt(0);

        if (CRevGeomUtils.isHorizontal(degreesEnd.direction))
          v = (int) DirectionFlag.Sideways;
        else if (CRevGeomUtils.isOpposite(new XYZ(0, 0, 1), degreesEnd.direction, 1))
          v = (int) DirectionFlag.Up;
        else if (CRevGeomUtils.isOpposite(new XYZ(0, 0, -1), degreesEnd.direction, 1))
          v = (int) DirectionFlag.Down;
      }

      // An empty input list leaves value exactly as the caller passed it. Otherwise an unlisted
      // result, including 0, falls back to the first allowed id. Example: ids {1, 4} with a
      // horizontal connector give 4; no piping connector gives 0, which is not listed, so value
      // becomes 1.
      if (m_allowedValues.Count > 0)
      {
        // The boxed short is unboxed straight to T, so T must be short for this cast to succeed.
        if (m_allowedValues.Contains(v))
          value = (T) (object) v;
        else
          value = (T) (object) m_allowedValues[0];
      }
      GC.KeepAlive(this);
      // Returns true on every path, whether or not value was changed.
      return true;
    }
  }

  public class CRevProductTagProperty : CRevProductBooleanParameterProperty
  {
    public CRevProductTagProperty(string titleStr)
      : base(titleStr)
    {
    }
  }

  public class CRevProductOperAreaProperty : CRevProductProperty<bool>
  {
    public CRevProductOperAreaProperty(string titleStr)
      : base(titleStr)
    {
    }
    public override bool applyToElement(Element element)
    {
      // When the flag is false, nothing is sent and the method reports false.
      if(value == true)
      {
        // inst is null when element is not a FamilyInstance, and it is passed on to the
        // arrangement as is.
        var inst = element as FamilyInstance;
        // Publishes the arrangement on the default messenger with this property as sender. Any
        // handling happens in whatever receivers are registered for this message type.
        Messenger.Default.Send<GenericMessage<OperationAreaArrangement>>(new GenericMessage<OperationAreaArrangement>(this, new OperationAreaArrangement(inst)));
        GC.KeepAlive(this);
        return true;
      }
      return false;
    }
  }

  // Defines the systems
  public class CRevProductSystemProperty : CRevProductProperty<MEPSystem>
  {
    private Domain m_domain;
    private int m_systemClassification;
    private int m_systemTypeQpd;
    private Document m_document;
    /// <summary>
    /// Optional; it is applied to the created system only together with givenSprinklerPressure.
    /// </summary>
    private CRevProductDoubleParameterProperty m_coverageArea;
    private CRevProductDoubleParameterProperty m_givenSprinklerPressure;
    /// <summary>
    /// The system chosen for this connector. Its Id is overwritten with the id of a newly created
    /// system.
    /// </summary>
    private CRevSystemItemVM m_SelectedSystem;
    /// <summary>
    /// Cached wrapper of the system this property last attached to. It is dropped when its id no
    /// longer matches selectedSystem.
    /// </summary>
    private CRevSystem m_CreatedSystem;

    /// <summary>
    /// Explicit defaults. The value 0 means unset, which makes the getters below fall back to
    /// sm_previousSystems.
    /// </summary>
    protected long m_defaultSystemId;
    protected long m_defaultSystemTypeId;

    /// <summary>
    /// Shared by all instances. It maps systemTypeQpd to (system type id, system id) of the last
    /// system applied for that key, and each successful apply overwrites the entry.
    /// </summary>
    protected static readonly System.Collections.Generic.Dictionary<int, Tuple<long, long>> sm_previousSystems = new System.Collections.Generic.Dictionary<int, Tuple<long, long>>();
    public bool ignoreSystemSet;

    /// <summary>
    /// All four settings are copied from the connector at construction. Changing them later through
    /// the setters does not affect the connector.
    /// </summary>
    public CRevProductSystemProperty(CRevConnector con)
    {
      this.document       = con.owner.Document;
      this.domain         = con.connector.Domain;
      this.systemClassification   = con.systemClassification();
      this.systemTypeQpd  = con.systemTypeQpd(false);
      ignoreSystemSet = false;
    }

    public Domain domain
    {
      set
      {
        m_domain = value;
      }
      get
      {
        return m_domain;
      }
    }

    public int systemClassification
    {
      set
      {
        m_systemClassification = value;
      }
      get
      {
        return m_systemClassification;
      }
    }

    public int systemTypeQpd
    {
      set
      {
        m_systemTypeQpd = value;
      }
      get
      {
        return m_systemTypeQpd;
      }
    }

    public long defaultSystemId
    {
      get
      {
        // Example: after a system with type id 300 and id 900 was applied for key 5, a new
        // property with key 5 and no explicit default returns 900 here, and defaultSystemTypeId
        // returns 300. A nonzero explicit value always wins.
        if(m_defaultSystemId == 0)
        {
          Tuple<long, long> sysInfo = null;
          if(sm_previousSystems.TryGetValue(systemTypeQpd, out sysInfo))
          {
            GC.KeepAlive(this);
            return sysInfo.Item2;
          }
        }
        GC.KeepAlive(this);
        return m_defaultSystemId;
      }

      set
      {
        m_defaultSystemId = value;
      }
    }

    public long defaultSystemTypeId
    {
      get
      {
        // Same fallback rule as defaultSystemId, but it returns Item1, the system type id.
        if(m_defaultSystemTypeId == 0)
        {
          Tuple<long, long> sysInfo = null;
          if(sm_previousSystems.TryGetValue(systemTypeQpd, out sysInfo))
          {
            GC.KeepAlive(this);
            return sysInfo.Item1;
          }
        }
        GC.KeepAlive(this);
        return m_defaultSystemTypeId;
      }

      set
      {
        m_defaultSystemTypeId = value;
      }
    }

    public Document document
    {
      set
      {
        m_document = value;
      }
      get
      {
        return m_document;
      }
    }

    public CRevProductDoubleParameterProperty coverageArea
    {
      get
      {
        return m_coverageArea;
      }
      set
      {
        m_coverageArea = value;
      }
    }

    public CRevProductDoubleParameterProperty givenSprinklerPressure
    {
      get
      {
        return m_givenSprinklerPressure;
      }
      set
      {
        m_givenSprinklerPressure = value;
      }
    }

    public CRevSystemItemVM selectedSystem
    {
      get
      {
        return m_SelectedSystem;
      }
      set
      {
        m_SelectedSystem = value;
      }
    }

    public CRevSystem revitSystem
    {
        get
        {
            return m_CreatedSystem;
        }
        set
        {
            m_CreatedSystem = value;
        }
    }

    /// <summary>
    /// Attaches conn to the system picked in selectedSystem. It reuses the cached wrapper while its
    /// id matches; otherwise it wraps value or creates a new system of the selected type. Returns
    /// false when conn's bool conversion is false, nothing is selected, or no system could be
    /// obtained.
    /// </summary>
    public bool applyToElement(CRevConnector conn, Element element)
    {
      if ((bool)conn)
      {
        if (selectedSystem != null)
        {
          // If a different system was picked since the last call, the cached wrapper is discarded
          // so the creation path below runs.
          if ((bool)revitSystem && revitSystem.Id64 != selectedSystem.Id)
            revitSystem = null;

          if (revitSystem == null)
          {
            // An MEPSystem given through set() takes priority over creating a new system from the
            // selected type.
            MEPSystem sys = value;
            if (sys != null)
            {
              revitSystem = CRevSystem.create(sys);
              // conn is added here. The true returned further down depends only on the wrapper
              // existing, not on the result of this add.
              if ((bool)revitSystem)
                revitSystem.add(conn);
            }
            else
            {
              Document doc = conn.connector.Owner.Document;
              // If the selection's SystemTypeId does not resolve to an MEPSystemType, nothing is
              // created and the method ends by returning false.
              MEPSystemType systemType = doc.GetElement(ElemId.Create(selectedSystem.SystemTypeId)) as MEPSystemType;
              if (systemType != null)
              {
                revitSystem = CRevSystem.create(systemType, selectedSystem.Name, selectedSystem.Code, ElemId.Create(selectedSystem.Id), conn, selectedSystem.SystemTypeQpd);

                // Writing the new id back makes the next call's id comparison match, so later
                // connectors join this system instead of creating another.
                if ((bool)revitSystem)
                    selectedSystem.Id = revitSystem.Id64;
                
              }
            }

            if ((bool)revitSystem)
            {
              // Both sprinkler values are written to the system's MEPSystem, and only when both
              // are present.
              if (coverageArea != null && givenSprinklerPressure != null)
              {
                coverageArea.applyToElement(revitSystem.mepSystem);
                givenSprinklerPressure.applyToElement(revitSystem.mepSystem);
              }
              // Records this system under its systemTypeQpd, so other instances with the same key
              // get it from defaultSystemId and defaultSystemTypeId.
              sm_previousSystems[revitSystem.systemTypeQpd] = new Tuple<long, long>(ElemId.GetValue(revitSystem.mepSystem.GetTypeId()), revitSystem.Id64);
              GC.KeepAlive(this);
              return true;
            }
          }
          else
          {
            // The reuse path records the system before adding conn, so the table is updated even
            // when the add returns false.
            sm_previousSystems[revitSystem.systemTypeQpd] = new Tuple<long, long>(
              ElemId.GetValue(revitSystem.mepSystem.GetTypeId()), revitSystem.Id64);

            bool retVal = revitSystem.add(conn);
            GC.KeepAlive(this);
            return retVal;
          }
        }
      }
      GC.KeepAlive(this);
      return false;
    }

    /// <summary>
    /// Reports false without touching the element. Systems are attached only through the connector
    /// overload.
    /// </summary>
    public override bool applyToElement(Element element)
    {
      bool val = false;
      return val;
    }

    /// <summary>
    /// Stores the system that the connector overload wraps when no system is cached.
    /// </summary>
    public void set(MEPSystem sys)
    {
      value = sys;
    }
  }

  /// <summary>
  /// Named, sortable bucket of properties. The base class returns whatever add() appended, while
  /// the subclasses below replace the list on each read.
  /// </summary>
  public class CRevProductPropertyGroup : IComparable
  {
    protected List<CRevProductPropertyBase> m_properties;

    /// <summary>
    /// The name is resolved once here, so a group type without a case in nameByType makes the
    /// constructor throw.
    /// </summary>
    public CRevProductPropertyGroup(CRevProductPropertyGroupType groupType)
    {
      this.groupType = (int)groupType;
      name = nameByType(groupType);
      m_properties = new List<CRevProductPropertyBase>();
      isReferenceInstance = false;
    }

    /// <summary>
    /// Each is*Group flag is false here and is overridden to true by its matching subclass below.
    /// isWaterpointGroup has no override in this file, and the flow damper group overrides none of
    /// the flags.
    /// </summary>
    public virtual bool isSprinklerGroup
    {
      get
      {
        return false;
      }
    }

    public virtual bool isWaterpointGroup
    {
      get
      {
        return false;
      }
    }

    public virtual bool isZoneValveGroup
    {
      get
      {
        return false;
      }
    }

    public virtual bool isPressureMeasurerGroup
    {
      get
      {
        return false;
      }
    }

    public virtual bool isManifoldGroup
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Creates a double parameter property bound to bip with spec, seeds it with defaultValue and
    /// tags it with this group's current name.
    /// </summary>
    public void add(string titleStr, BuiltInParameter bip, double defaultValue, ForgeTypeId spec)
    {
      var prop = new CRevProductDoubleParameterProperty(titleStr, bip, spec);
      prop.value = defaultValue;
      prop.groupName = name;
      m_properties.Add(prop);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// groupName is overwritten, so a property added to two groups keeps the second group's name.
    /// </summary>
    public void add(CRevProductPropertyBase prop)
    {
      prop.groupName = name;
      m_properties.Add(prop);
      GC.KeepAlive(this);
    }

    public bool isReferenceInstance
    {
      get;
      set;
    }

    public string name
    {
      get;
      set;
    }

    public virtual List<CRevProductPropertyBase> properties
    {
      get { return m_properties; }
    }

    /// <summary>
    /// Groups sort by numeric group type. An object that is not a group compares as equal, 0.
    /// </summary>
    public virtual int CompareTo(object obj)
    {
      CRevProductPropertyGroup group = obj as CRevProductPropertyGroup;

      if (group == null)
        return 0;

      var retVal = groupType.CompareTo(group.groupType);
      GC.KeepAlive(this);
      return retVal;
    }

    public int groupType
    {
      get;
      set;
    }

    /// <summary>
    /// Each case returns a localized string with an English fallback text. Enum values without a
    /// case throw InvalidOperationException.
    /// </summary>
    protected string nameByType(CRevProductPropertyGroupType type)
    {
      switch (type)
      {
        case CRevProductPropertyGroupType.Identity:
          var retVal = CRevString.localStr(63386, "Identity Data");
          GC.KeepAlive(this);
          return retVal;
        case CRevProductPropertyGroupType.Calculation:
          var retVal2 = CRevString.localStr(63432, "Calculation Data");
          GC.KeepAlive(this);
          return retVal2;
        case CRevProductPropertyGroupType.Options:
          var retVal3 = CRevString.localStr(63340, "Options");
          GC.KeepAlive(this);
          return retVal3;
        case CRevProductPropertyGroupType.Mechanical:
          var retVal4 = CRevString.localStr(63610, "Mechanical");
          GC.KeepAlive(this);
          return retVal4;
        case CRevProductPropertyGroupType.DryValveData:
          var retVal5 = CRevString.localStr(76108, "Dry Valve Data");
          GC.KeepAlive(this);
          return retVal5;
        case CRevProductPropertyGroupType.Annotation:
          var retVal6 = CRevString.localStr(63355, "Annotation");
          GC.KeepAlive(this);
          return retVal6;
        case CRevProductPropertyGroupType.Electrical:
          var retVal7 = CRevString.localStr(63392, "Electrical Data");
          GC.KeepAlive(this);
          return retVal7;
        case CRevProductPropertyGroupType.Dimension:
          var retVal8 = CRevString.localStr(63412, "Dimensions");
          GC.KeepAlive(this);
          return retVal8;
        case CRevProductPropertyGroupType.AirFlowArrow:
          var retVal9 = CRevString.localStr(63316, "Air Flow Arrow");
          GC.KeepAlive(this);
          return retVal9;

       case CRevProductPropertyGroupType.OperationArea:
          var retVal10 = CRevString.localStr(63362, "Operation Area");
          GC.KeepAlive(this);
          return retVal10;

        case CRevProductPropertyGroupType.General:
          var retVal11 = CRevString.localStr(63304, "General");
          GC.KeepAlive(this);
          return retVal11;

        default:
          throw new InvalidOperationException("Invalid type");
      }
    }
  }

  public class CRevProductSprinklerPropertyGroup : CRevProductPropertyGroup
  {
    public CRevProductSprinklerPropertyGroup(CRevProductPropertyGroupType type)
      : base(type)
    {
    }

    public override bool isSprinklerGroup
    {
      get
      {
        return true;
      }
    }

    private CRevProductDoubleParameterProperty m_flowDensity;
    private CRevProductDoubleParameterProperty m_givenPressure;
    private CRevProductDoubleParameterProperty m_coverageArea;
    /// <summary>
    /// coverageAreaForOPR and k_factor are stored here but are not included in the properties list.
    /// </summary>
    private CRevProductDoubleParameterProperty m_coverageAreaForOPR;
    private CRevProductDoubleParameterProperty m_pressureByFlowDensity;
    private double m_kFactor;

    public CRevProductDoubleParameterProperty flowDensity
    {
      get
      {
        return m_flowDensity;
      }
      set
      {
        m_flowDensity = value;
      }
    }

    public CRevProductDoubleParameterProperty givenPressure
    {
      get
      {
        return m_givenPressure;
      }
      set
      {
        m_givenPressure = value;
      }
    }

    public CRevProductDoubleParameterProperty coverageArea
    {
      get
      {
        return m_coverageArea;
      }
      set
      {
        m_coverageArea = value;
      }
    }

    public CRevProductDoubleParameterProperty coverageAreaForOPR
    {
      get
      {
        return m_coverageAreaForOPR;
      }
      set
      {
        m_coverageAreaForOPR = value;
      }
    }

    public CRevProductDoubleParameterProperty pressureByFlowDensity
    {
      get
      {
        return m_pressureByFlowDensity;
      }
      set
      {
        m_pressureByFlowDensity = value;
      }
    }

    public double k_factor
    {
      get
      {
        return m_kFactor;
      }
      set
      {
        m_kFactor = value;
      }
    }

    /// <summary>
    /// The list order is coverageArea, flowDensity, pressureByFlowDensity, givenPressure, and each
    /// one is skipped when null.
    /// </summary>
    public override List<CRevProductPropertyBase> properties
    {
      get
      {
        // Clearing rebuilds the list from coverageArea, flowDensity, pressureByFlowDensity and
        // givenPressure on every read, as the other groups do, so entries added through add() are
        // discarded and repeated reads never grow the list.
        m_properties.Clear();
        if (coverageArea != null)
          m_properties.Add(coverageArea);

        if (flowDensity != null)
          m_properties.Add(flowDensity);

        if (pressureByFlowDensity != null)
          m_properties.Add(pressureByFlowDensity);

        if (givenPressure != null)
          m_properties.Add(givenPressure);
        GC.KeepAlive(this);
        return m_properties;
      }
    }
  }

  public class CRevProductZoneValvePropertyGroup : CRevProductPropertyGroup
  {
    public CRevProductZoneValvePropertyGroup(CRevProductPropertyGroupType type)
      : base(type)
    {
    }

    public override bool isZoneValveGroup
    {
      get
      {
        return true;
      }
    }

    private CRevProductBooleanParameterProperty m_isMeasuringValve;
    private CRevProductDoubleParameterProperty m_differentialPressure;
    private CRevProductBooleanParameterProperty m_calculateDiffPressure;
    private CRevProductBooleanParameterProperty m_diffPressureIncludeMeasurer;
    public CRevProductBooleanParameterProperty isMeasuringValve
    {
      get
      {
        return m_isMeasuringValve;
      }
      set
      {
        m_isMeasuringValve = value;
      }
    }

    public CRevProductDoubleParameterProperty differentialPressure
    {
      get
      {
        return m_differentialPressure;
      }
      set
      {
        m_differentialPressure = value;
      }
    }

    public CRevProductBooleanParameterProperty calculateDiffPressure
    {
      get
      {
        return m_calculateDiffPressure;
      }
      set
      {
        m_calculateDiffPressure = value;
      }
    }

    public CRevProductBooleanParameterProperty diffPressureIncludeMeasurer
    {
      get
      {
        return m_diffPressureIncludeMeasurer;
      }
      set
      {
        m_diffPressureIncludeMeasurer = value;
      }
    }

    /// <summary>
    /// The list is rebuilt on each read in the order isMeasuringValve, differentialPressure,
    /// calculateDiffPressure, diffPressureIncludeMeasurer, with null slots left out.
    /// </summary>
    public override List<CRevProductPropertyBase> properties
    {
      get
      {
        m_properties.Clear();
        if (isMeasuringValve != null)
          m_properties.Add(isMeasuringValve);

        if (differentialPressure != null)
          m_properties.Add(differentialPressure);

        if (calculateDiffPressure != null)
          m_properties.Add(calculateDiffPressure);

        if (diffPressureIncludeMeasurer != null)
          m_properties.Add(diffPressureIncludeMeasurer);
        GC.KeepAlive(this);
        return m_properties;
      }
    }
  }

  public class CRevPressureMeasurerPropertyGroup : CRevProductPropertyGroup
  {
    public CRevPressureMeasurerPropertyGroup(CRevProductPropertyGroupType type)
      : base(type)
    {
    }

    public override bool isPressureMeasurerGroup
    {
      get
      {
        return true;
      }
    }

    private CRevProductBooleanParameterProperty m_isPressureMeasurer;
    private CRevProductDoubleParameterProperty m_pressureSetPoint;
    /// <summary>
    /// The pressure type is a generic int parameter property, unlike the boolean and double slots
    /// beside it.
    /// </summary>
    private CRevProductParameterProperty<int> m_pressureType;

    public CRevProductBooleanParameterProperty isPressureMeasurer
    {
      get
      {
        return m_isPressureMeasurer;
      }
      set
      {
        m_isPressureMeasurer = value;
      }
    }

    public CRevProductDoubleParameterProperty pressureSetPoint
    {
      get
      {
        return m_pressureSetPoint;
      }
      set
      {
        m_pressureSetPoint = value;
      }
    }

    public CRevProductParameterProperty<int> pressureType
    {
      get
      {
        return m_pressureType;
      }
      set
      {
        m_pressureType = value;
      }
    }

    /// <summary>
    /// The list is rebuilt on each read as isPressureMeasurer, pressureSetPoint, pressureType, with
    /// null slots left out.
    /// </summary>
    public override List<CRevProductPropertyBase> properties
    {
      get
      {
        m_properties.Clear();
        if (isPressureMeasurer != null)
          m_properties.Add(isPressureMeasurer);

        if (pressureSetPoint != null)
          m_properties.Add(pressureSetPoint);

        if (pressureType != null)
          m_properties.Add(pressureType);
        GC.KeepAlive(this);
        return m_properties;
      }
    }
  }

  /// <summary>
  /// This group overrides none of the is*Group flags, so every one of them reads false for it.
  /// </summary>
  public class CRevProductFlowDamperPropertyGroup : CRevProductPropertyGroup
  {
    private CRevProductBooleanParameterProperty m_hasVAVController;

    public CRevProductFlowDamperPropertyGroup(CRevProductPropertyGroupType type)
      : base(type)
    {
    }

    public CRevProductBooleanParameterProperty hasVAVController
    {
      get
      {
        return m_hasVAVController;
      }
      set
      {
        m_hasVAVController = value;
      }
    }

    /// <summary>
    /// The list is rebuilt on each read: a single entry when hasVAVController is set, otherwise an
    /// empty list.
    /// </summary>
    public override List<CRevProductPropertyBase> properties
    {
      get
      {
        m_properties.Clear();
        if (hasVAVController != null)
          m_properties.Add(hasVAVController);
        GC.KeepAlive(this);
        return m_properties;
      }
    }
  }

  public class CRevProductManifoldPropertyGroup : CRevProductPropertyGroup
  {
    public CRevProductManifoldPropertyGroup(CRevProductPropertyGroupType type)
      : base(type)
    {
    }

    public override bool isManifoldGroup
    {
      get
      {
        return true;
      }
    }

    private CRevProductBooleanParameterProperty m_isHeaderPipe;
    private CRevProductBooleanParameterProperty m_isManualValues;
    private CRevProductDoubleParameterProperty m_diffTemperature;
    private CRevProductDoubleParameterProperty m_givenPower;
    private CRevProductDoubleParameterProperty m_givenPressure;

    public CRevProductBooleanParameterProperty isHeaderPipe
    {
      get
      {
        return m_isHeaderPipe;
      }
      set
      {
        m_isHeaderPipe = value;
      }
    }

    public CRevProductBooleanParameterProperty isManualValues
    {
      get
      {
        return m_isManualValues;
      }
      set
      {
        m_isManualValues = value;
      }
    }

    public CRevProductDoubleParameterProperty diffTemperature
    {
      get
      {
        return m_diffTemperature;
      }
      set
      {
        m_diffTemperature = value;
      }
    }

    public CRevProductDoubleParameterProperty givenPower
    {
      get
      {
        return m_givenPower;
      }
      set
      {
        m_givenPower = value;
      }
    }

    public CRevProductDoubleParameterProperty givenPressure
    {
      get
      {
        return m_givenPressure;
      }
      set
      {
        m_givenPressure = value;
      }
    }

    /// <summary>
    /// The list is rebuilt on each read in the order isHeaderPipe, isManualValues, diffTemperature,
    /// givenPower, givenPressure, with null slots left out.
    /// </summary>
    public override List<CRevProductPropertyBase> properties
    {
      get
      {
        m_properties.Clear();
        if (isHeaderPipe != null)
          m_properties.Add(isHeaderPipe);

        if (isManualValues != null)
          m_properties.Add(isManualValues);

        if (diffTemperature != null)
          m_properties.Add(diffTemperature);

        if (givenPower != null)
          m_properties.Add(givenPower);

        if (givenPressure != null)
          m_properties.Add(givenPressure);
        GC.KeepAlive(this);
        return m_properties;
      }
    }
  }
}
