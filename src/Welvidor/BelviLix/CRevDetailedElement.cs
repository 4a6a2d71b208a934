/*
 * Wraps a Revit MEP element as a detailed part. It reads and writes the element's shared and
 * built-in parameters, derives curve series ids, level data, numeric part-type codes and
 * insulation dimensions, and creates, retypes or deletes the element's insulation and duct lining.
 * Calculation data, MEP part data, the maintenance zone and the insulation and lining lookups are
 * cached in fields on first use, and init clears the insulation, lining and MEP part caches. Revit
 * needs an open transaction for the creation and deletion done in insulate and lining, and those
 * methods open none themselves. setMaintenanceZoneVisibility opens its own transaction, and
 * createMaintenanceZone drives it inside a transaction group that it rolls back after measuring
 * each zone's solids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using CQpd;
using Welvidor;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Geometry;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CRevDetailedElement : CRevElement, IPartDimensions, IMEPPart
  {
    /// <summary>
    /// Filled on the first read of calculationData through the element factory and kept afterwards;
    /// init does not clear it.
    /// </summary>
    protected CRevCalcResultData m_calculationData;
    /// <summary>
    /// Set to 0 by init.
    /// </summary>
    protected int m_initState;
    /// <summary>
    /// Holds the lining found by findLining or created by lining(), or null when there is none.
    /// </summary>
    protected InsulationLiningBase m_liningInstance;
    /// <summary>
    /// Set once a lining search has run, so the liningInstance getter does not search again after
    /// it found nothing; init clears it.
    /// </summary>
    protected bool m_liningSearched;
    /// <summary>
    /// Built on the first read of PartData; init sets it back to null.
    /// </summary>
    protected MEPPart m_mepPart;
    /// <summary>
    /// Built on the first read of maintenanceZone by createMaintenanceZone, which is expensive
    /// because it toggles zone visibility inside a rolled-back transaction group.
    /// </summary>
    protected MaintenanceZone m_maintenanceZone;
    /// <summary>
    /// Holds the insulation found by findInsulation or created by insulate, or null when there is
    /// none.
    /// </summary>
    protected InsulationLiningBase m_insulationInstance;
    protected bool m_insuSearched;
    /// <summary>
    /// Shared zero-size values returned by the base IPartDimensions members; they are shared by
    /// every instance, so they must not be modified.
    /// </summary>
    protected static DimensionData sm_emptyDim2 = DimensionData.ZeroDimension;
    protected static DimensionExtent sm_emptyDim = DimensionExtent.ZeroDimension;

    public CRevDetailedElement(Document doc, ElementId eId)
      : base(doc, eId)
    {
      // flag becomes true only if the body finishes; if the body throws, the finally block
      // disposes what the base constructor set up before the exception leaves the constructor.
      bool flag = false;
      try
      {
        this.m_calculationData = null;
        flag = true;
      }
      finally
      {
        if(!flag)
          base.Dispose(true);
      }
    }

    public CRevDetailedElement(Element elem)
      : base(elem)
    {
      // Same guard as the other constructor: dispose the base part when initialisation throws.
      bool flag = false;
      try
      {
        this.m_calculationData = null;
        flag = true;
      }
      finally
      {
        if(!flag)
          base.Dispose(true);
      }
    }

    /// <summary>
    /// Lazily created by CRevElementFactory on first access and cached from then on.
    /// </summary>
    public CRevCalcResultData calculationData
    {
      get
      {
        if(this.m_calculationData == null)
          this.m_calculationData = CRevElementFactory.instance.createElementData(this);
        return this.m_calculationData;
      }
    }

    /// <summary>
    /// Defaults to the end connectors; the property is virtual, so a derived type may return a
    /// wider set.
    /// </summary>
    public virtual CRevConnectorSet connectors
    {
      get
      {
        return this.endConnectors;
      }
    }

    /// <summary>
    /// A curve returns its own series id. Other elements borrow the id from a connected curve:
    /// first through part-type specific rules, then by walking the neighbours of the end
    /// connectors. The result is 0 when no curve is found.
    /// </summary>
    public int curveSerieId
    {
      get
      {
        CRevCurveElement elem = null;
        if(this.isCurve())
        {
          elem = (CRevCurveElement) this;
        }
        else
        {
          // The switch is offset by 6. Case 0 is partType 6 and case 2 is 8 (types that isTee and
          // isCross accept), cases 18 to 22 are 24 to 28, and cases 4, 5, 15 and 16 are 10, 11, 21
          // and 22, the types isTap accepts.
          switch(this.partType - 6)
          {
            case 0:
            case 2:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
              // Main connectors are tried before end connectors. A neighbour curve is accepted
              // only when its roundness matches the connector's, so a round tee on a rectangular
              // run does not take the run's series.
              foreach(CRevConnector current in this.mainConnectors())
              {
                elem = CRevCurveElement.neighbourCurve(current);
                if((bool) elem && elem.isRound() == current.isRound())
                  return elem.curveSerieId;
              }
              foreach(CRevConnector current in this.endConnectors)
              {
                elem = CRevCurveElement.neighbourCurve(current);
                if((bool) elem && elem.isRound() == current.isRound())
                  return elem.curveSerieId;
              }
              break;
            case 4:
            case 5:
            case 15:
            case 16:
              // Only used when there are exactly two end neighbours. If the first neighbour is
              // attached through a Curve-type connector, end connector 1 is used; otherwise end
              // connector 0 is used.
              CRevConnector connector = null;
              if(this.endNeighbours.size == 2)
                connector = this.endConnectors.connectorAt(this.endNeighbours[0].ConnectorType == ConnectorType.Curve ? 1 : 0);
              if((bool) connector)
              {
                elem = CRevCurveElement.neighbourCurve(connector);
                if((bool) elem)
                  return elem.curveSerieId;
              }
              break;
          }
          // Fallback: follows each end connector to the MEP curves beyond it without passing a
          // tap. In the two categories tested by checkSeries, a curve is accepted only when
          // isFittingInCurveSeries agrees; otherwise the first curve found wins.
          CRevDocument crevDocument = CRevDocument.get(this.OwnerDocument);
          int qpdPartType = this.PartTypeQpd;
          string familyId = this.productFamilyId;
          bool checkSeries = this.category64 == -2008010L || this.category64 == -2008049L;
          foreach(CRevConnector endConnector in this.endConnectors)
          {
            List<CRevConnector> connectors = new List<CRevConnector>();
            CRevConnector neighbourConnector = endConnector.neighbour(CRevNeighbourFlags.onlyMepCurveDontPassTap, connectors);
            if(connectors.Count > 0)
            {
              for(int index = 0; index < connectors.Count; ++index)
              {
                neighbourConnector = connectors[index];
                elem = new CRevCurveElement(neighbourConnector.owner);
                if(checkSeries)
                {
                  if(isFittingInCurveSeries(crevDocument, qpdPartType, familyId, elem))
                    return elem.curveSerieId;
                }
                else
                  return elem.curveSerieId;
              }
            }
          }
        }
        // Reached when no rule returned. The id comes from whatever curve elem last referred to,
        // or 0 if it never held one.
        return (bool) elem ? elem.curveSerieId : 0;
      }
    }

    /// <summary>
    /// Reads shared parameter 2017 (which insulate writes with the series name) and falls back to
    /// the built-in reference insulation type. The result is an empty string when both reads fail.
    /// </summary>
    public string iSerie
    {
      get
      {
        string asString = "";
        if(!this.Parameters.tryGetValue2<string>((CSharedParamId) 2017, ref asString))
          asString = string.Empty;
        if(string.IsNullOrEmpty(asString) && !this.Parameters.tryGetValue2<string>(BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE, ref asString))
          asString = string.Empty;
        return asString;
      }
    }

    /// <summary>
    /// Reads the built-in reference insulation thickness and returns 0.0 when the parameter cannot
    /// be read.
    /// </summary>
    public double iThickness
    {
      get
      {
        double asDouble = 0.0;
        if(!this.Parameters.tryGetValue2<double>(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS, ref asDouble))
          asDouble = 0.0;
        return asDouble;
      }
    }

    /// <summary>
    /// Searches at most once between init calls, even when no lining exists. lining() calls
    /// findLining directly and refreshes the cached instance.
    /// </summary>
    public InsulationLiningBase liningInstance
    {
      get
      {
        if(this.m_liningInstance == null && !this.m_liningSearched)
          this.findLining();
        return this.m_liningInstance;
      }
    }

    /// <summary>
    /// A failed read leaves the initial empty string unless tryGetValue changes it.
    /// </summary>
    public string lSerie
    {
      get
      {
        string asString = string.Empty;
        this.Parameters.tryGetValue<string>(BuiltInParameter.RBS_REFERENCE_LINING_TYPE, ref asString);
        return asString;
      }
    }

    public double lThickness
    {
      get
      {
        double asDouble = 0.0;
        this.Parameters.tryGetValue<double>(BuiltInParameter.RBS_REFERENCE_LINING_THICKNESS, ref asDouble);
        return asDouble;
      }
    }

    /// <summary>
    /// One category reads only the instance reference level. The others try the instance reference
    /// level first and fall back to the family level. The result is an empty string when neither
    /// parameter resolves to an element.
    /// </summary>
    public string levelName
    {
      get
      {
        string levelName = "";
        long levelId = -1;
        if(this.category64 == -2001140L)
        {
          this.getLevelData(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, ref levelId, ref levelName);
        }
        else
        {
          if(this.getLevelData(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, ref levelId, ref levelName))
            return levelName;
          this.getLevelData(BuiltInParameter.FAMILY_LEVEL_PARAM, ref levelId, ref levelName);
        }
        return levelName;
      }
    }

    /// <summary>
    /// Narrows the 64-bit level id through ElemId.ConvertTo32.
    /// </summary>
    public int levelID32
    {
      get
      {
        return ElemId.ConvertTo32(this.levelID64);
      }
    }

    /// <summary>
    /// Starts from the invalid element id value, so a missing level returns that value. One
    /// category reads the schedule level parameter; the others follow the same
    /// reference-then-family order as levelName.
    /// </summary>
    public long levelID64
    {
      get
      {
        long levelId = ElemId.GetValue(ElementId.InvalidElementId);
        string levelName = "";
        if(this.category64 == -2001140L)
        {
          this.getLevelData(BuiltInParameter.SCHEDULE_LEVEL_PARAM, ref levelId, ref levelName);
        }
        else
        {
          if(this.getLevelData(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, ref levelId, ref levelName))
            return levelId;
          this.getLevelData(BuiltInParameter.FAMILY_LEVEL_PARAM, ref levelId, ref levelName);
        }
        return levelId;
      }
    }

    public virtual CRevConnectorSet neighbours
    {
      get
      {
        return this.endNeighbours;
      }
    }

    /// <summary>
    /// A non-zero PartTypeQpd is returned directly. Otherwise partType is mapped to a code by
    /// category, and 0 means no mapping. Example: in category -2008010 a partType of 6 falls to
    /// case 1 and returns 106.
    /// </summary>
    public int fittingPartType
    {
      get
      {
        // flag never changes, so comparing with it is the same as testing existsInPartClass for
        // true.
        bool flag = true;
        if(this.PartTypeQpd != 0)
          return this.PartTypeQpd;
        int ptype = 0;
        if(this.category64 == -2008010L)
        {
          switch(this.partType - 5)
          {
            case 0:
              ptype = 102;
              break;
            case 1:
            case 20:
              ptype = 106;
              break;
            case 2:
              ptype = 104;
              break;
            case 3:
            case 21:
              ptype = 107;
              break;
            case 4:
              ptype = 105;
              break;
            case 5:
              ptype = 108;
              break;
            case 6:
              ptype = 108;
              break;
            case 7:
              ptype = 111;
              break;
            case 8:
              ptype = 103;
              break;
            case 19:
            case 22:
              ptype = 110;
              break;
            case 23:
              ptype = 112;
              break;
          }
        }
        else if(this.category64 == -2008049L)
        {
          // Most cases pick a base code and switch to the code 40 higher when the element belongs
          // to that part class. Example: partType 5 gives 322, or 362 when existsInPartClass(362)
          // is true. convertSewerFittingToPipeFittings maps these higher codes back.
          switch(this.partType - 5)
          {
            case 0:
              ptype = 322;
              if(this.existsInPartClass((partClassId) 362) == flag)
                ptype = 362;
              break;
            case 1:
              ptype = 326;
              if(this.existsInPartClass((partClassId) 366) == flag)
                ptype = 366;
              break;
            case 2:
              ptype = 324;
              if(this.existsInPartClass((partClassId) 364) == flag)
                ptype = 364;
              break;
            case 3:
              ptype = 327;
              if(this.existsInPartClass((partClassId) 367) == flag)
                ptype = 367;
              break;
            case 4:
              ptype = 325;
              if(this.existsInPartClass((partClassId) 365) == flag)
                ptype = 365;
              break;
            case 8:
              ptype = 323;
              if(this.existsInPartClass((partClassId) 363) == flag)
                ptype = 363;
              break;
            case 16:
              ptype = 328;
              if(this.existsInPartClass((partClassId) 368) == flag)
                ptype = 368;
              break;
            case 17:
              ptype = 328;
              if(this.existsInPartClass((partClassId) 368) == flag)
                ptype = 368;
              break;
            case 23:
              ptype = 370;
              break;
            case 27:
              ptype = 329;
              break;
          }
        }
        else if(this.category64 == -2008126L)
        {
          switch(this.partType - 30)
          {
            case 0:
            case 8:
            case 16:
              ptype = 704;
              break;
            case 1:
            case 7:
            case 15:
              ptype = 705;
              break;
            case 4:
            case 5:
            case 13:
              ptype = 702;
              break;
            case 6:
            case 14:
              ptype = 707;
              break;
            case 9:
            case 17:
              ptype = 703;
              break;
            case 10:
            case 18:
              ptype = 706;
              break;
          }
        }
        else if(this.category64 == -2008128L)
        {
          switch(this.partType - 5)
          {
            case 0:
            case 29:
              ptype = 732;
              break;
            case 1:
            case 25:
              ptype = 734;
              break;
            case 2:
              ptype = 733;
              break;
            case 3:
            case 26:
              ptype = 735;
              break;
            case 8:
              ptype = 736;
              break;
          }
        }
        return ptype;
      }
    }

    /// <summary>
    /// Returns a non-zero code only for curves in the listed categories; fittings and other
    /// elements get 0.
    /// </summary>
    public int curvePartType
    {
      get
      {
        if(this.isCurve())
        {
          if(this.category64 == -2008000L || this.category64 == -2008020L)
            return 101;
          if(this.category64 == -2008044L || this.category64 == -2008050L)
            return 321;
          if(this.category64 == -2008130L)
            return 701;
          if(this.category64 == -2008132L)
            return 731;
        }
        return 0;
      }
    }

    /// <summary>
    /// Returns null when there are no end connectors. A fitting with partType 6 is measured at its
    /// biggest main connector, and other elements at their biggest end connector.
    /// </summary>
    public DimensionData partDimensionForInsulation
    {
      get
      {
        if(this.endConnectors.size == 0)
          return null;
        CRevConnector biggestConnector = null;
        if(this.isFitting() && this.partType == 6)
          biggestConnector = this.mainConnectors().biggestConnector();
        if(biggestConnector == null)
          biggestConnector = this.endConnectors.biggestConnector();
        // Pipes ignore the connectors and use the outer diameter parameter converted from internal
        // units to millimetres. If that parameter is missing, the value is 0.
        if(this.isPipe())
        {
          double asFeet = 0.0;
          this.Parameters.tryGetValue<double>(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER, ref asFeet);
          double num = UnitUtils.ConvertFromInternalUnits(asFeet, UnitTypeId.Millimeters);
          return new DimensionData(num);
        }
        // For this category, the connector's nominal diameter is looked up in the adjacent curve
        // type's size table when a neighbour curve exists; otherwise the raw connector diameter is
        // used.
        if(this.category64 == -2008049L && (bool) biggestConnector)
        {
          double diameter = 0.0;
          CRevCurveElement elem = CRevCurveElement.neighbourCurve(biggestConnector);
          if((bool) elem)
            elem.curveType.seekSizeByNominalSize(biggestConnector.size.Diameter, true, ref diameter);
          else
            diameter = biggestConnector.size.Diameter;
          return new DimensionData(diameter);
        }
        return (bool) biggestConnector ? biggestConnector.size : null;
      }
    }

    /// <summary>
    /// Reads type shared parameter 2035 and returns an empty string when it is missing.
    /// </summary>
    public virtual string productCode
    {
      get
      {
        string asString = "";
        if(!this.TypeParameters.tryGetValue2<string>((CSharedParamId) 2035, ref asString))
          asString = string.Empty;
        return asString;
      }
    }

    /// <summary>
    /// The type parameter is read only for elements that are neither curves nor fittings, and for
    /// fittings whose PartTypeQpd is 130. All other elements get an empty string.
    /// </summary>
    public virtual string productId
    {
      get
      {
        string asString = "";
        if(!(this.isFitting() && this.PartTypeQpd != 130 || this.isCurve()) && !this.TypeParameters.tryGetValue2<string>((CParamId) 1007, ref asString))
          asString = string.Empty;
        return asString;
      }
    }

    public virtual string serieName
    {
      get
      {
        string str = "";
        return str;
      }
    }

    /// <summary>
    /// Backed by shared parameter 2069. The getter returns 0 when the parameter cannot be read.
    /// </summary>
    public virtual int sizeLock
    {
      get
      {
        int asInt = 0;
        if(!this.Parameters.tryGetValue2<int>((CSharedParamId) 2069, ref asInt))
          asInt = 0;
        return asInt;
      }
      set
      {
        this.Parameters.setValue<int>((CSharedParamId) 2069, value);
      }
    }

    /// <summary>
    /// Each read builds a new storage object from this element.
    /// </summary>
    public CRevConnectorsPropertiesStorage connectorsProperties
    {
      get
      {
        return new CRevConnectorsPropertiesStorage(this);
      }
    }

    /// <summary>
    /// Applies each end connector's requested size only when the storage has one for it and its
    /// shape equals the connector's current shape. Connectors without a matching entry keep their
    /// size.
    /// </summary>
    public CRevConnectorsPropertiesStorage size
    {
      set
      {
        foreach(CRevConnector crevConnector in this.endConnectors)
        {
          DimensionData dimensionData = value.get_size_mm(crevConnector);
          if(dimensionData != null && dimensionData.Shape == crevConnector.size.Shape)
            crevConnector.size = dimensionData;
        }
      }
    }

    /// <summary>
    /// Backed by shared parameter 2015, which inheritParameters also copies from a replaced
    /// element.
    /// </summary>
    public string systemCode
    {
      get
      {
        string asString = string.Empty;
        if(!this.Parameters.tryGetValue2<string>((CSharedParamId) 2015, ref asString))
          asString = string.Empty;
        return asString;
      }
      set
      {
        this.Parameters.setValue<string>((CSharedParamId) 2015, value);
      }
    }

    /// <summary>
    /// The first read runs createMaintenanceZone. Later reads return the cached object until the
    /// field is cleared, which init does not do.
    /// </summary>
    public MaintenanceZone maintenanceZone
    {
      get
      {
        if(this.m_maintenanceZone == null)
          this.m_maintenanceZone = this.createMaintenanceZone();
        return this.m_maintenanceZone;
      }
    }

    /// <summary>
    /// The IPartDimensions members below return zero counts and the shared zero dimensions at this
    /// level.
    /// </summary>
    public virtual short BranchCount
    {
      get
      {
        return 0;
      }
    }

    public virtual short ClosedEndCount
    {
      get
      {
        return 0;
      }
    }

    public virtual DimensionExtent MainDimension
    {
      get
      {
        return CRevDetailedElement.sm_emptyDim;
      }
    }

    public virtual DimensionExtent BranchDimension(short branchIndex)
    {
      return CRevDetailedElement.sm_emptyDim;
    }

    public virtual DimensionData EndDimension(short endIndex)
    {
      return CRevDetailedElement.sm_emptyDim2;
    }

    /// <summary>
    /// Created once per init cycle from this element and then reused.
    /// </summary>
    public virtual MEPPart PartData
    {
      get
      {
        if(this.m_mepPart == null)
        {
          this.m_mepPart = new MEPPart((ElementBase) this);
          return this.m_mepPart;
        }
        return this.m_mepPart;
      }
    }

    /// <summary>
    /// Forwards to the overload with true.
    /// </summary>
    public virtual string qpdObjectId()
    {
      return this.qpdObjectId(true);
    }

    /// <summary>
    /// Copies a fixed set of six shared parameters from the element being replaced. Electrical
    /// elements also receive five more. A null argument throws ArgumentNullException before
    /// anything is copied.
    /// </summary>
    public override void inheritParameters(CRevElement oldElemParams)
    {
      if(oldElemParams == null)
        throw new ArgumentNullException("oldElemParams");
      this.Parameters.copyValueFrom((CSharedParamId) 2015, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2053, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2100, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2600, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2516, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2627, oldElemParams.element);
      if(!this.isElectrical())
        return;
      this.Parameters.copyValueFrom((CSharedParamId) 2701, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2702, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2704, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2705, oldElemParams.element);
      this.Parameters.copyValueFrom((CSharedParamId) 2703, oldElemParams.element);
    }

    /// <summary>
    /// Only elements in the two tested categories that are also InsulationLiningBase resolve to a
    /// host. The host is looked up by HostElementId in the insulation's own document and wrapped by
    /// the factory. Anything else returns null.
    /// </summary>
    public static CRevDetailedElement insulationHost(Element insulationObject)
    {
      if(ElementBase.CategoryOf64(insulationObject) == -2008123L || ElementBase.CategoryOf64(insulationObject) == -2008122L)
      {
        InsulationLiningBase insulationLiningBase = insulationObject as InsulationLiningBase;
        if(insulationLiningBase != null)
          return CRevElementFactory.instance.createDetailedElement(insulationLiningBase.Document.GetElement(insulationLiningBase.HostElementId));
      }
      return null;
    }

    /// <summary>
    /// A valid type id retypes or creates insulation. An invalid id removes the insulation only
    /// when insulationSeries is empty. With an invalid id and a non-empty series, nothing changes.
    /// </summary>
    public void insulate(ElementId insuTypeElementId, string insulationSeries, double insulationThickness, string objectStatus, string objectStatusDescription)
    {
      if(!this.canHaveInsulation())
        return;
      if(insuTypeElementId != ElementId.InvalidElementId)
      {
        // findInsulation refreshes m_insulationInstance. An existing insulation is retyped only
        // when its type differs, and its thickness changes only for a positive value.
        if(this.findInsulation())
        {
          if(this.m_insulationInstance.GetTypeId() != insuTypeElementId)
            this.m_insulationInstance.ChangeTypeId(insuTypeElementId);
          if(insulationThickness > 0.0)
            this.m_insulationInstance.Thickness = insulationThickness;
        }
        else if(insulationThickness > 0.0)
        {
          // With no existing insulation and a thickness of 0 or less, nothing is created.
          // m_insulationInstance then stays null and the parameter block below is skipped.
          if(this.canHaveDuctInsulation())
            this.m_insulationInstance = DuctInsulation.Create(this.OwnerDocument, this.ApiElement.Id, insuTypeElementId, insulationThickness);
          else
            this.m_insulationInstance = PipeInsulation.Create(this.OwnerDocument, this.ApiElement.Id, insuTypeElementId, insulationThickness);
        }
        if(this.m_insulationInstance != null)
        {
          // Stores the series name on the host in parameter 2017, which iSerie reads back. Status
          // values are written to the insulation only when objectStatus is not null.
          CElementParameters.setValue<string>(this.ApiElement, (CSharedParamId) 2017, insulationSeries);
          if(objectStatus != null)
          {
            CElementParameters.setValue<string>((Element) this.m_insulationInstance, (CSharedParamId) 2516, objectStatus);
            CElementParameters.setValue<string>((Element) this.m_insulationInstance, (CSharedParamId) 2627, objectStatusDescription);
          }
          // Copies six string parameters from the insulation type onto the host: 2532 to 2573,
          // 2533 to 2574, 2669 to 2671, 2670 to 2672, 2673 to 2674 and 2685 to 2687. Values
          // missing on the type are written as empty strings, which overwrites earlier values on
          // the host.
          Element element = this.ApiElement.Document.GetElement(insuTypeElementId);
          if(element != null)
          {
            string asString1 = string.Empty;
            string asString2 = string.Empty;
            string asString3 = string.Empty;
            string asString4 = string.Empty;
            string asString5 = string.Empty;
            string asString6 = string.Empty;
            using(CElementParameters elementParameters = new CElementParameters(element))
            {
              if(!elementParameters.tryGetValue2<string>((CSharedParamId) 2532, ref asString1))
                asString1 = string.Empty;
              if(!elementParameters.tryGetValue2<string>((CSharedParamId) 2533, ref asString3))
                asString3 = string.Empty;
              if(!elementParameters.tryGetValue2<string>((CSharedParamId) 2669, ref asString2))
                asString2 = string.Empty;
              if(!elementParameters.tryGetValue2<string>((CSharedParamId) 2670, ref asString4))
                asString4 = string.Empty;
              if(!elementParameters.tryGetValue2<string>((CSharedParamId) 2673, ref asString5))
                asString5 = string.Empty;
              if(!elementParameters.tryGetValue2<string>((CSharedParamId) 2685, ref asString6))
                asString6 = string.Empty;
              this.Parameters.setValue<string>((CSharedParamId) 2573, asString1);
              this.Parameters.setValue<string>((CSharedParamId) 2574, asString3);
              this.Parameters.setValue<string>((CSharedParamId) 2671, asString2);
              this.Parameters.setValue<string>((CSharedParamId) 2672, asString4);
              this.Parameters.setValue<string>((CSharedParamId) 2674, asString5);
              this.Parameters.setValue<string>((CSharedParamId) 2687, asString6);
            }
          }
        }
        // In a workshared document, when the insulation's workset differs from the host's, the
        // host's workset parameter is set to the insulation's workset and then back to the host's
        // own. Each write uses a separate parameter wrapper.
        Document ownerDocument = this.OwnerDocument;
        if(ownerDocument.IsWorkshared && this.m_insulationInstance != null)
        {
          WorksetId hostWorksetId = this.ApiElement.WorksetId;
          WorksetId insulationWorksetId = this.m_insulationInstance.WorksetId;
          if(insulationWorksetId != null && hostWorksetId != null && insulationWorksetId.IntegerValue != hostWorksetId.IntegerValue)
          {
            bool flag;
            using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
              flag = elementParameters.setValue<int>(BuiltInParameter.ELEM_PARTITION_PARAM, insulationWorksetId.IntegerValue);
            using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
              flag &= elementParameters.setValue<int>(BuiltInParameter.ELEM_PARTITION_PARAM, hostWorksetId.IntegerValue);
          }
        }
      }
      else if(string.IsNullOrEmpty(insulationSeries) && this.findInsulation())
      {
        // Deletes the insulation element, then resets the series parameter and the six copied type
        // parameters on the host, each through its own wrapper.
        this.OwnerDocument.Delete(this.m_insulationInstance.Id);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2017);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2573);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2671);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2574);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2672);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2674);
        using(CElementParameters elementParameters = new CElementParameters(this.ApiElement))
          elementParameters.resetValue((CSharedParamId) 2687);
      }
    }

    /// <summary>
    /// The type is found by series name in the supplied dictionary. A missing or null name gives
    /// the invalid id, which the main overload treats as a removal request.
    /// </summary>
    public void insulate(Dictionary<string, ElementId> insulationTypes, string insulationSeries, double insulationThickness, string objectStatus, string objectStatusDescription)
    {
      if(!this.canHaveInsulation())
        return;
      this.insulate(this.insulationTypeElementId(insulationTypes, insulationSeries), insulationSeries, insulationThickness, objectStatus, objectStatusDescription);
    }

    /// <summary>
    /// Same as the dictionary overload, but the dictionary is built from the insulation types in
    /// the document.
    /// </summary>
    public void insulate(string insulationSeries, double insulationThickness, string objectStatus, string objectStatusDescription)
    {
      if(!this.canHaveInsulation())
        return;
      this.insulate(this.insulationTypeElementId(insulationSeries), insulationSeries, insulationThickness, objectStatus, objectStatusDescription);
    }

    /// <summary>
    /// Accepts the duct-insulation categories plus four further categories.
    /// </summary>
    public bool canHaveInsulation()
    {
      return this.canHaveDuctInsulation() || this.category64 == -2008044L || (this.category64 == -2008050L || this.category64 == -2008049L) || this.category64 == -2008055L;
    }

    /// <summary>
    /// These categories get duct insulation; every other category accepted by canHaveInsulation
    /// gets pipe insulation.
    /// </summary>
    public bool canHaveDuctInsulation()
    {
      return this.category64 == -2008000L || this.category64 == -2008020L || (this.category64 == -2008010L || this.category64 == -2008016L);
    }

    public ElementId insulationTypeElementId(Dictionary<string, ElementId> insulationTypes, string insulationSeries)
    {
      ElementId elementId;
      // A null insulationSeries finds no type and yields the invalid id.
      if(insulationSeries != null && insulationTypes.TryGetValue(insulationSeries, out elementId))
        return elementId;
      return ElementId.InvalidElementId;
    }

    public ElementId insulationTypeElementId(string insulationSeries)
    {
      BuiltInCategory catId;
      if(this.canHaveDuctInsulation())
        catId = BuiltInCategory.OST_DuctInsulations;
      else
        catId = BuiltInCategory.OST_PipeInsulations;
      // The type category follows canHaveDuctInsulation. Two types with the same Name make
      // Dictionary.Add throw ArgumentException.
      List<ElementType> elementTypesByCategory = ElementIter.ElementTypes(this.OwnerDocument, catId);
      Dictionary<string, ElementId> insulationTypes = new Dictionary<string, ElementId>();
      foreach(ElementType elementType in elementTypesByCategory)
        insulationTypes.Add(elementType.Name, elementType.Id);
      return this.insulationTypeElementId(insulationTypes, insulationSeries);
    }

    /// <summary>
    /// Only three categories can have a lining. The lining type is found by a case-sensitive exact
    /// name match.
    /// </summary>
    public void lining(string liningSeries, double liningThickness)
    {
      if(this.category64 != -2008000L && this.category64 != -2008010L && this.category64 != -2008016L)
        return;
      List<ElementType> elementTypesByCategory = ElementIter.ElementTypes(this.OwnerDocument, BuiltInCategory.OST_DuctLinings);
      ElementId elementId = null;
      bool flag = false;
      foreach(ElementType liningType in elementTypesByCategory)
      {
        if(liningType.Name.Equals(liningSeries))
        {
          elementId = liningType.Id;
          flag = true;
          break;
        }
      }
      // When the type is found, an existing lining is retyped and given a new thickness if that
      // thickness is positive. A new lining is created only for a positive thickness.
      if(flag)
      {
        if(this.findLining())
        {
          if(this.m_liningInstance.GetTypeId() != elementId)
            this.m_liningInstance.ChangeTypeId(elementId);
          if(liningThickness > 0.0)
            this.m_liningInstance.Thickness = liningThickness;
        }
        else
        {
          if(liningThickness <= 0.0)
            return;
          this.m_liningInstance = DuctLining.Create(this.OwnerDocument, this.ApiElement.Id, elementId, liningThickness);
        }
      }
      else
      {
        // When no type matches, the lining is deleted only if liningSeries is empty and a lining
        // exists. An unknown non-empty name leaves the element unchanged.
        if(!(string.IsNullOrEmpty(liningSeries) && this.findLining()))
          return;
        this.OwnerDocument.Delete(this.m_liningInstance.Id);
      }
    }

    /// <summary>
    /// isTap, isTee, isCross, isElbow and isPlug test partType against fixed sets. isUnion and
    /// isFlange test the code computed by fittingPartType.
    /// </summary>
    public bool isTap()
    {
      if(this.partType != 10 && this.partType != 11 && this.partType != 21)
        return this.partType == 22;
      return true;
    }

    public bool isTee()
    {
      if(this.partType != 6 && this.partType != 46 && this.partType != 38)
        return this.partType == 30;
      return true;
    }

    public bool isCross()
    {
      if(this.partType != 8 && this.partType != 45 && this.partType != 37)
        return this.partType == 31;
      return true;
    }

    public bool isUnion()
    {
      // Each fittingPartType read recomputes the mapping, including the part-class checks.
      if(!(this.fittingPartType == 103 || this.fittingPartType == 323 || this.fittingPartType == 706))
        return this.fittingPartType == 736;
      return true;
    }

    public bool isFlange()
    {
      return this.fittingPartType == 329;
    }

    public bool isElbow()
    {
      if(this.partType != 5 && this.partType != 35 && this.partType != 36 && this.partType != 43)
        return this.partType == 44;
      return true;
    }

    public bool isPlug()
    {
      if(this.partType != 9)
        return this.partType == 53;
      return true;
    }

    /// <summary>
    /// Angles of 0 or less in the storage are skipped. Revit's InvalidOperationException is
    /// swallowed per connector, so the remaining connectors are still processed.
    /// </summary>
    public void setConnectorAngle(CRevConnectorsPropertiesStorage info)
    {
      foreach(CRevConnector current in this.endConnectors)
      {
        try
        {
          double angle = info[current];
          if(angle > 0.0)
            current.connector.Angle = angle;
        }
        catch(Autodesk.Revit.Exceptions.InvalidOperationException)
        {
        }
      }
    }

    /// <summary>
    /// Sets the same angle on every end connector, including 0. Connectors that reject the angle
    /// with InvalidOperationException keep their old angle.
    /// </summary>
    public void setConnectorAngle(double angleRad)
    {
      foreach(CRevConnector current in this.endConnectors)
      {
        try
        {
          current.connector.Angle = angleRad;
        }
        catch(Autodesk.Revit.Exceptions.InvalidOperationException)
        {
        }
      }
    }

    /// <summary>
    /// At this level these three members do nothing, and the two that return a value report false.
    /// </summary>
    public virtual bool setSymbolParameters()
    {
      return false;
    }

    public virtual bool setInstanceParameters()
    {
      return false;
    }

    public virtual void setFlangeTypes()
    {
    }

    /// <summary>
    /// Maps the part-class codes 362 to 368 to the codes 40 lower that fittingPartType uses as
    /// their base. Example: 365 becomes 325. Any other value is returned unchanged.
    /// </summary>
    public static int convertSewerFittingToPipeFittings(int partType)
    {
      switch(partType - 362)
      {
        case 0:
          return 322;
        case 1:
          return 323;
        case 2:
          return 324;
        case 3:
          return 325;
        case 4:
          return 326;
        case 5:
          return 327;
        case 6:
          return 328;
        default:
          return partType;
      }
    }

    /// <summary>
    /// Returns false and leaves flangeType untouched.
    /// </summary>
    public virtual bool getFlangeType(CRevConnectorSet mainConns, CRevConnectorSet branchConns, CRevConnector connector, ref string flangeType)
    {
      return false;
    }

    /// <summary>
    /// If the base class already updated the area, this returns true. Otherwise, parts whose
    /// PartTypeQpd is not 130 get the area from PartDimensionCalculator, and part 130 gets the
    /// surface of its bounding box. The result goes into shared parameter 2361 in square metres.
    /// </summary>
    public override bool updateSurfaceAreaParameter()
    {
      if(base.updateSurfaceAreaParameter())
        return true;

      if(this.PartTypeQpd != 130)
      {
        PartDimensionCalculator dimensionCalculator = new PartDimensionCalculator(UnitTypeId.Millimeters);
        return this.Parameters.setValue((CSharedParamId) 2361, dimensionCalculator.CalculateSurfaceOf((IPartDimensions) this, UnitTypeId.SquareMeters), UnitTypeId.SquareMeters);
      }
      // Belvilix products take the extents from three type parameters. Other products take them
      // from the symbol geometry's bounding box. When neither is available, all extents stay 0 and
      // the area written is 0.
      double extentX = 0.0;
      double extentY = 0.0;
      double extentZ = 0.0;
      if(this.isBelvilixProduct())
      {
        this.TypeParameters.tryGetValue<double>((CSharedParamId) 2034, ref extentX);
        this.TypeParameters.tryGetValue<double>((CSharedParamId) 2037, ref extentY);
        this.TypeParameters.tryGetValue<double>((CSharedParamId) 2030, ref extentZ);
      }
      else
      {
        BoundingBoxXYZ boundingBox = this.symbolGeometry?.boundingBox;
        if(boundingBox != null)
        {
          extentX = Math.Abs(boundingBox.Max.X - boundingBox.Min.X);
          extentY = Math.Abs(boundingBox.Max.Y - boundingBox.Min.Y);
          extentZ = Math.Abs(boundingBox.Max.Z - boundingBox.Min.Z);
        }
      }
      double extentXMm = UnitUtils.ConvertFromInternalUnits(extentX, UnitTypeId.Millimeters);
      double extentYMm = UnitUtils.ConvertFromInternalUnits(extentY, UnitTypeId.Millimeters);
      double extentZMm = UnitUtils.ConvertFromInternalUnits(extentZ, UnitTypeId.Millimeters);
      // Box surface from three extents. Example: 100, 200 and 300 mm give 2 × (200 × 100 + 200 ×
      // 300 + 100 × 300) = 220000 mm², which is written as 0.22 m².
      double surfaceSquareMm = 2.0 * extentYMm * extentXMm + 2.0 * extentYMm * extentZMm + 2.0 * extentXMm * extentZMm;
      double sizeValue = UnitUtils.Convert(surfaceSquareMm, UnitTypeId.SquareMillimeters, UnitTypeId.SquareMeters);
      bool isSet = this.Parameters.setValue((CSharedParamId) 2361, sizeValue, UnitTypeId.SquareMeters);
      return isSet;
    }

    /// <summary>
    /// Opens and commits its own transaction and does nothing if that transaction does not start.
    /// Listed zone ids are set to isVisible. With hideOtherMaintenanceZones, every other zone is
    /// set to 0; otherwise the other zones are left alone. Read-only or missing parameters are
    /// skipped.
    /// </summary>
    public void setMaintenanceZoneVisibility(IList<MaintenanceZone.Id> mzIds, bool isVisible, bool hideOtherMaintenanceZones)
    {
      using(Transaction t = new Transaction(this.OwnerDocument, "Getting maintenance zone solid"))
      {
        if(t.Start() == TransactionStatus.Started)
        {
          // Walks the enum by increment from ClearanceBottom through ClearanceRight.
          for(MaintenanceZone.Id index = MaintenanceZone.Id.ClearanceBottom; index <= MaintenanceZone.Id.ClearanceRight; ++index)
          {
            Parameter parameter = this.element.LookupParameter(MaintenanceZone.GetVisibilityParameterName(index));
            if(parameter != null && !parameter.IsReadOnly)
            {
              if(mzIds != null && mzIds.IndexOf(index) >= 0)
                parameter.Set(isVisible ? 1 : 0);
              else if(hideOtherMaintenanceZones)
                parameter.Set(0);
            }
          }
          t.Commit();
          // Refresh after the commit so cached state reflects the changed visibility.
          this.refresh();
        }
      }
    }

    /// <summary>
    /// Collects solids from the fine-detail geometry, without non-visible objects, and drops
    /// invalid solids. When excludeClearanceAndMaintenanceZones is set, it also drops any solid
    /// whose graphics style matches a maintenance-zone solid.
    /// </summary>
    public ICollection<Solid> getValidSolids(bool excludeClearanceAndMaintenanceZones)
    {
      List<Solid> solidList = new List<Solid>();
      CurveArray curveArray = new CurveArray();
      Options options = new Options() {
        DetailLevel = ViewDetailLevel.Fine,
        IncludeNonVisibleObjects = false
      };
      GeometryUtils.CurvesAndSolidsFromInstance(this.element.get_Geometry(options), ref curveArray, ref solidList, true);
      // Reading maintenanceZone builds the zone cache on the first call even when exclusion is
      // off.
      List<Solid> solids = this.maintenanceZone.GetSolids(false);
      // Iterates backwards so RemoveAt does not shift entries that have not been visited yet.
      for(int index = solidList.Count - 1; index >= 0; --index)
      {
        Solid solid = solidList[index];
        if(!SolidHelper.IsValidSolid(solid))
          solidList.RemoveAt(index);
        else if(excludeClearanceAndMaintenanceZones)
        {
          foreach(Solid other in solids)
          {
            if(other.GraphicsStyleId == solid.GraphicsStyleId)
            {
              solidList.RemoveAt(index);
              break;
            }
          }
        }
      }
      return solidList;
    }

    /// <summary>
    /// Picks the end connector with the biggest requested size and applies that size again. The
    /// thread culture is switched to en-US for the whole pass and restored in the finally block.
    /// </summary>
    public void setBiggestConnectorSizeLast(CRevConnectorsPropertiesStorage newSize)
    {
      Thread currentThread = Thread.CurrentThread;
      CultureInfo currentCulture = currentThread.CurrentCulture;
      if(currentThread.CurrentCulture.Name != "en-US")
        currentThread.CurrentCulture = new CultureInfo("en-US");
      try
      {
        CRevConnector biggestConnector = null;
        DimensionData biggestSize = null;
        // The first connector with a requested size starts the search. A later connector replaces
        // it only when IsBiggerThan reports its size as bigger.
        foreach(CRevConnector endConnector in this.endConnectors)
        {
          DimensionData requestedSize = newSize.get_size_mm(endConnector);
          if(requestedSize != null)
          {
            if(biggestSize == null)
            {
              biggestConnector = endConnector;
              biggestSize = requestedSize;
            }
            else if(requestedSize.IsBiggerThan(biggestSize))
            {
              biggestConnector = endConnector;
              biggestSize = requestedSize;
            }
          }
        }
        // The size is applied only if the shapes match, the size differs by at least 0.0001 and is
        // non-zero. Rectangular profiles compare width and height; others compare half the
        // diameter with the radius. Example: a diameter of 0.5 is compared as 0.25 against
        // connector.Radius.
        if((bool) biggestConnector && biggestConnector.shape == biggestSize.Shape)
        {
          if(biggestConnector.shape == ConnectorProfileType.Rectangular)
          {
            if(!(Math.Abs(biggestSize.Width - biggestConnector.connector.Width) < 0.0001 && Math.Abs(biggestSize.Height - biggestConnector.connector.Height) < 0.0001) && biggestSize.Width != 0.0 && biggestSize.Height != 0.0)
              biggestConnector.size = biggestSize;
          }
          else
          {
            double dValue = biggestSize.Diameter / 2.0;
            if(!(Math.Abs(dValue - biggestConnector.connector.Radius) < 0.0001) && dValue != 0.0)
              biggestConnector.size = biggestSize;
          }
        }
      }
      finally
      {
        currentThread.CurrentCulture = currentCulture;
      }
    }

    private void releaseManagedResources()
    {
    }

    /// <summary>
    /// Clears the cached instance before querying usedInsulation, so a stale reference never
    /// survives a failed search. Returns whether insulation was found.
    /// </summary>
    protected bool findInsulation()
    {
      this.m_insulationInstance = null;
      InsulationLiningBase insulationLiningBase = this.usedInsulation();
      this.m_insuSearched = true;
      if(insulationLiningBase == null)
        return false;
      this.m_insulationInstance = insulationLiningBase;
      return true;
    }

    /// <summary>
    /// Same pattern as findInsulation, for the lining, and it also sets the flag that
    /// liningInstance checks.
    /// </summary>
    protected bool findLining()
    {
      this.m_liningInstance = null;
      InsulationLiningBase insulationLiningBase = this.usedLining();
      this.m_liningSearched = true;
      if(insulationLiningBase == null)
        return false;
      this.m_liningInstance = insulationLiningBase;
      return true;
    }

    /// <summary>
    /// Returns false when the parameter is missing or its id does not resolve to an element. The
    /// ref outputs are written only on success, so callers' defaults survive a failure.
    /// </summary>
    protected bool getLevelData(BuiltInParameter paramID, ref long levelId, ref string levelName)
    {
      if(this.element.get_Parameter(paramID) == null)
        return false;
      ElementId elementId = this.element.get_Parameter(paramID).AsElementId();
      Element elem = ElementIterGeneric.FetchElement<Element>(this.OwnerDocument, elementId);
      if(elem != null)
      {
        levelId = ElemId.GetValue(elementId);
        levelName = elem.Name;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Runs base.init first, then clears the insulation, lining and MEP part caches. Calculation
    /// data and the maintenance zone keep their cached values. The result mirrors the initOk state
    /// left by base.init.
    /// </summary>
    protected override bool init()
    {
      base.init();
      this.m_initState = 0;
      this.m_insulationInstance = null;
      this.m_insuSearched = false;
      this.m_liningInstance = null;
      this.m_liningSearched = false;
      this.m_mepPart = null;
      if(!this.initOk)
        return false;
      this.initOk = true;
      return this.initOk;
    }

    /// <summary>
    /// Order matters. All end connectors are sized first, then the document is regenerated so the
    /// model reflects the new sizes. If the element is still valid, the biggest connector's size is
    /// applied once more.
    /// </summary>
    protected void setConnectorSize(CRevConnectorsPropertiesStorage size, bool setBiggestSizeLast)
    {
      this.size = size;
      if(!setBiggestSizeLast)
        return;
      this.ApiElement.Document.Regenerate();
      if(!this.isValid)
        return;
      this.setBiggestConnectorSizeLast(size);
    }

    /// <summary>
    /// For each zone whose visibility parameter has a value, the solids with all zones hidden are
    /// compared with the solids with only that zone shown. The extra solids become that zone's
    /// geometry. Every toggle happens inside a transaction group that is rolled back, so the saved
    /// visibility is restored.
    /// </summary>
    protected MaintenanceZone createMaintenanceZone()
    {
      MaintenanceZone maintenanceZone = new MaintenanceZone();
      List<Solid> hiddenZoneSolids = null;
      Options options = null;
      for(MaintenanceZone.Id index = MaintenanceZone.Id.ClearanceBottom; index <= MaintenanceZone.Id.ClearanceRight; ++index)
      {
        Parameter parameter = this.element.LookupParameter(MaintenanceZone.GetVisibilityParameterName(index));
        if(parameter != null && parameter.HasValue)
        {
          // The zone's saved visibility is read before any toggling and stored with the zone.
          bool flag = parameter.AsInteger() != 0;
          CRevElementGeometry symbolGeometry = this.symbolGeometry;
          // With no symbol geometry, or a transaction group that does not start, the zones
          // collected so far are returned as they are.
          if(symbolGeometry == null)
            return maintenanceZone;
          using(TransactionGroup transactionGroup = new TransactionGroup(this.OwnerDocument, "Getting maintenance zone solid"))
          {
            if(transactionGroup.Start() != TransactionStatus.Started)
              return maintenanceZone;
            if(options == null)
            {
              options = symbolGeometry.geometryOptions;
              options.IncludeNonVisibleObjects = true;
            }
            List<MaintenanceZone.Id> mzIds = new List<MaintenanceZone.Id>();
            mzIds.Add(index);
            // The all-hidden solids are captured only for the first zone and reused as the
            // baseline for every later zone, since each group is rolled back.
            if(hiddenZoneSolids == null)
            {
              this.setMaintenanceZoneVisibility(mzIds, false, true);
              hiddenZoneSolids = symbolGeometry.getGeometrySolids(options);
            }
            this.setMaintenanceZoneVisibility(mzIds, true, true);
            List<Solid> shownZoneSolids = symbolGeometry.getGeometrySolids(options);
            transactionGroup.RollBack();
            this.refresh();
            // Equal solid counts with the zone shown and hidden means this zone adds no geometry,
            // so this zone is skipped and the scan moves on to the next zone id.
            if(hiddenZoneSolids.Count == shownZoneSolids.Count)
              continue;
            List<Solid> solids = new List<Solid>();
            foreach(Solid solid in shownZoneSolids)
            {
              // A shown solid belongs to the zone when no hidden solid has the same geometry
              // within a tolerance of 0.01.
              if(CRevGeomUtils.findSolidWithSameGeometry(hiddenZoneSolids, solid, 0.01) == null)
                solids.Add(solid);
            }
            if(solids.Count > 0)
              maintenanceZone.Add(index, flag, solids);
          }
        }
      }
      return maintenanceZone;
    }

    /// <summary>
    /// Managed cleanup runs only when disposing, and base.Dispose(true) runs in the finally block
    /// even if that cleanup throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        try
        {
          this.releaseManagedResources();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
