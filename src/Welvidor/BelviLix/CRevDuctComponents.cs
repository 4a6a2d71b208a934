/*
 * Describes duct-mounted components placed on Revit ducts, with CRevDuctAccessPanel as a narrower
 * variant. The part class id in classification decides which extra property groups
 * installationProperties offers (pressure measurer or flow damper) and whether the component is
 * dimension-driven. initInstanceData counts and compares the element's HVAC end connectors to set
 * isInline, isAngledComponent and m_isEndOfDuctAllowed. targetElementFilter reads
 * isAngledComponent, so its result depends on initInstanceData having run. The size lock goes out
 * through setInstanceParameters and comes back in through fetchReplacementData as the MCSizeLock
 * parameter, 1 for locked and 0 for unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
  public unsafe class CRevDuctComponent : CRevComponent
  {
    /// <summary>
    /// Selected duct component's size if offered
    /// </summary>
    private unsafe CQpdDuctSize* m_componentSize = null;

    /// <summary>
    /// Only fetchCalculationData or the isAHUComponent setter change this. fetchCalculationData can
    /// set it to true but never back to false.
    /// </summary>
    private bool m_isAHUComponent = false;

    public unsafe CQpdDuctSize* componentSize { get { return m_componentSize; } }

    /// <summary>
    /// Is component installation inline or angled
    /// </summary>
    public override bool componentInstallation
    {
      // True for inline or angled placement, so an end-of-duct placement reports false.
      get { return (isInline || isAngledComponent) ? true : false; }
    }
    /// <summary>
    /// Is component installation angled
    /// </summary>
    public override bool angledComponentInstallation
    {
      // Reported as false even when isAngledComponent is true.
      get { return false; }
    }

    /// <summary>
    /// Indicates if the component is an Air-Handling-Unit component
    /// </summary>
    /// <remarks>
    /// When determining component size, these components use main duct's size, whereas
    /// duct components use branch duct size
    /// </remarks>
    public bool isAHUComponent
    {
      get { return m_isAHUComponent; }
      set { m_isAHUComponent = value; }
    }

    /// <summary>
    /// Property data from component size selection
    /// </summary>
    public override DimensionData connectorSize
    {
      get
      {
        if (m_componentSize != null)
        {
          // Converts the native duct size into the DimensionData form used by callers.
          DimensionData returnValue = CRevSizeUtils.fromDuctSize(m_componentSize);
          GC.KeepAlive(this);
          return returnValue;
        }
        GC.KeepAlive(this);
        return null;
      }
    }

    /// <summary>
    /// Reads and writes the inherited m_isAngledComponent. initInstanceData sets it, and
    /// targetElementFilter reads it.
    /// </summary>
    public override bool isAngledComponent
    {
      get { return m_isAngledComponent; }
      set { m_isAngledComponent = value; }
    }

    /// <summary>
    /// The five transition and reducer part classes count as dimension-driven. Every other part
    /// class returns false.
    /// </summary>
    public override bool isDimensionDrivenComponent
    {
      get
      {
        // Checks if it is transition or reducer
        if (classification.partClassId == CQpd.partClassId.pcID_Transition ||
            classification.partClassId == CQpd.partClassId.pcID_Reducer ||
            classification.partClassId == CQpd.partClassId.pcID_RectangularTransition ||
            classification.partClassId == CQpd.partClassId.pcID_DualDuctTransition ||
            classification.partClassId == CQpd.partClassId.pcID_TwoCircleDuctTransition)
        {
          GC.KeepAlive(this);
          return true;
        }

        return false;
      }
    }
    public override void activatePredefinedInstallationProperties(List<MCREVAPIProductPropertiesItem> properties)
    {
      foreach (var p in properties)
      {
        var t = p.Type;
      }

      GC.KeepAlive(this);
    }
    /// <summary>
    /// The component-specific group, if there is one, goes first and the base groups follow. Part
    /// classes other than pressure gauge and flow damper get only the base groups.
    /// </summary>
    public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
    {
      List<CRevProductPropertyGroup> returnValue = new List<CRevProductPropertyGroup>();
      CRevPressureMeasurerPropertyGroup oPressureMeasurer = null;
      CRevInputSimpleListProperty oSimpleInput = null;
      CRevProductFlowDamperPropertyGroup oFlowDamperPropertyGroup = null;
      List<CRevProductPropertyGroup> otherPropertyGroups = null;

      // Additional properties are defined by product or component type
      // Pressure measurer
      if (classification.partClassId == CQpd.partClassId.pcID_PressureGauge)
      {
        oPressureMeasurer = new CRevPressureMeasurerPropertyGroup(
              CRevProductPropertyGroupType.Calculation);

        oPressureMeasurer.isPressureMeasurer = new CRevProductBooleanParameterProperty(
          CRevString.localStr(63638, "Pressure measurer"), CSharedParamId.isPressureMeasurer);
        oPressureMeasurer.pressureType = new CRevProductParameterProperty<int>(
          CRevString.localStr(63640, "Pressure type"), CSharedParamId.PressureType);

        List<CRevInputSimpleListProperty> inputValues = new List<CRevInputSimpleListProperty>();
        // The integers 0 and 1 are the values stored in the PressureType parameter: 0 for static
        // pressure and 1 for total pressure.
        oSimpleInput = new CRevInputSimpleListProperty(CRevString.localStr(63644, "Static pressure"), 0); // Static pressure
        inputValues.Add(oSimpleInput);
        oSimpleInput = new CRevInputSimpleListProperty(CRevString.localStr(63642, "Total pressure"), 1); // Total pressure
        inputValues.Add(oSimpleInput);
        oPressureMeasurer.pressureType.inputValues = inputValues;

        oPressureMeasurer.pressureSetPoint = new CRevProductDoubleParameterProperty(
          CRevString.localStr(63646, "Pressure set point"), CSharedParamId.PressureSetPoint, SpecTypeId.HvacPressure);
        // Set point input is limited to 0 through 10000 in HvacPressure units.
        oPressureMeasurer.pressureSetPoint.setMinMax(0, 10000);

        returnValue.Add(oPressureMeasurer);
      }
      else if (classification.partClassId == CQpd.partClassId.pcID_FlowDamper)
      {
        oFlowDamperPropertyGroup = new CRevProductFlowDamperPropertyGroup(CRevProductPropertyGroupType.Calculation);
        oFlowDamperPropertyGroup.hasVAVController = new CRevProductBooleanParameterProperty(
          CRevString.localStr(63654, "Has VAV Controller"), CSharedParamId.MCHasVAVController);

        returnValue.Add(oFlowDamperPropertyGroup);
      }

      otherPropertyGroups = base.installationProperties(rdoc);
      returnValue.AddRange(otherPropertyGroups);

      GC.KeepAlive(this);
      return returnValue;
    }

    /// <summary>
    /// Writes the base parameters and then the installation parameters, then stores the size lock
    /// as 1 or 0. It returns true whatever those calls return.
    /// </summary>
    public override bool setInstanceParameters(CRevElement productInstance)
    {
      base.setInstanceParameters(productInstance);

      setInstallationParameters(productInstance);

      productInstance.Parameters.setValue(CSharedParamId.MCSizeLock, sizeLock ? 1 : 0);

      GC.KeepAlive(this);
      return true;
    }

    public override void fetchCalculationData(CRevProductElement productElement)
    {
      base.fetchCalculationData(productElement);
      // flags stays 0 when the element has no instance, so the AHU flag is left unchanged.
      int flags = 0;

      if (productElement.hasInstance())
      {
        familyName = productElement.famInstance.Symbol.Family.Name;
        CMagiProductData magiProductData = new CMagiProductData(productElement.famInstance.Symbol.Family);
        flags = magiProductData.flags;
      }

      // Bit 0 of the family product-data flags marks an AHU component. For example, flags 5 gives
      // 5 & 1 = 1, so the flag is set; flags 4 gives 0, so nothing changes.
      if ((flags & 1) != 0)
      {
        m_isAHUComponent = true;
      }

      // A PartTypeQpd of 0 falls back to pressure gauge, which also makes installationProperties
      // offer the pressure measurer group.
      if (productElement.PartTypeQpd == 0) // no partclassid
      {
        classification.partClassId = CQpd.partClassId.pcID_PressureGauge;
      }

      GC.KeepAlive(this);
    }

    public override CRevResultMessage fetchReplacementData(CRevProductElement elem)
    {
      CRevResultMessage returnValue = null;

      // First fetch common data
      returnValue = base.fetchReplacementData(elem);
      // If the base data fails, the method returns early and sizeLock keeps its earlier value.
      if (returnValue.isError)
      {
        GC.KeepAlive(this);
        return returnValue;
      }

      // v starts at 0, so unless the lookup writes a value the lock ends up false. Any nonzero
      // value, such as 1, locks the size.
      int v = 0;
      elem.Parameters.tryGetValue(CSharedParamId.MCSizeLock, ref v);
      if (v == 0)
      {
        sizeLock = false;
      }
      else
      {
        sizeLock = true;
      }

      return returnValue;
    }

    /// <summary>
    /// Initialize instance type data
    /// </summary>
    /// <param name="instanceElement">product instance</param>
    public override void initInstanceData(CRevElement instanceElement)
    {
      // MC components skip this step, so their inline, angled and end-of-duct state is left as it
      // was.
      if (!isMC)
      {
        CRevConnectorSet dts = instanceElement.endConnectors.connectorsByDomain(Domain.DomainHvac);

        // A single HVAC connector means end-of-duct placement. Connectors in line mean inline
        // placement. Any other layout counts as angled only for an elbow whose connectors are
        // perpendicular.
        if (dts.size == 1)
        {
          isInline = false;
          isAngledComponent = false;
          m_isEndOfDuctAllowed = true;
        }
        else if (dts.connectorsInline())
        {
          isInline = true;
          isAngledComponent = false;
          m_isEndOfDuctAllowed = false;
        }
        else
        {
          isInline = false;
          m_isEndOfDuctAllowed = false;

          // Bend is only allowed to be angled component
          isAngledComponent = ((classification.partClassId == CQpd.partClassId.pcID_Elbow) && (dts.connectorsPerpendicular()));
        }
      }
    }

    public override CRevElementFilter targetElementFilter()
    {
      CRevElementFilter returnValue = null;
      CRevCategoryFilterRule catFilterRule = null;

      // Duct curves are the default target. For an angled component that rule is replaced by duct
      // fittings, and a second rule requires the fitting to be an elbow.
      returnValue = new CRevElementFilter();
      catFilterRule = new CRevCategoryFilterRule();
      catFilterRule.addCondition(Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves);
      if (isAngledComponent)
      {
        // if is angled component must to be FittingCategory.
        catFilterRule.clearConditions();
        catFilterRule.addCondition(Autodesk.Revit.DB.BuiltInCategory.OST_DuctFitting);

        // The fitting must also be of elbow type
        returnValue.addRule(new CRevFittingTypeFilterRule(PartType.Elbow));
      }
      returnValue.addRule(catFilterRule);

      GC.KeepAlive(this);
      return returnValue;
    }

    /// <summary>
    /// When disposing, m_componentSize is cleared and base.Dispose runs in finally, so it runs even
    /// if clearing throws. The finalizer path only calls base.Dispose(false).
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if (m_componentSize != null)
          {
            m_componentSize = null;
          }
          GC.KeepAlive(this);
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

  /// <summary>
  /// Always dimension-driven and never arrayed. It counts as a component installation only when
  /// inline.
  /// </summary>
  public class CRevDuctAccessPanel : CRevDuctComponent
  {
    public CRevDuctAccessPanel()
      : base()
    {
    }

    public override bool isDimensionDrivenComponent { get { return true; } }

    /// <summary>
    /// Component installation may be inline or end-of-duct
    /// </summary>
    public override bool componentInstallation
    {
      get { return isInline; }
    }
    public override bool isArrayAllowed
    {
      get { return false; }
    }

    /// <summary>
    /// Initialize instance type (End-Of-Duct or Inline)
    /// </summary>
    public override void initInstanceData(CRevElement instanceElement)
    {
      CRevConnectorSet cs = instanceElement.endConnectors.connectorsByDomain(Domain.DomainHvac);

      // Zero connectors allow neither inline nor end-of-duct placement, one allows end-of-duct,
      // and two or more mean inline. Unlike the base class, this does not check that the
      // connectors line up, and it ignores isMC.
      if (cs.size == 0)
      {
        isInline = false;
        m_isEndOfDuctAllowed = false;
      }
      else if (cs.size == 1)
      {
        isInline = false;
        m_isEndOfDuctAllowed = true;
      }
      else // >=2
      {
        isInline = true;
        m_isEndOfDuctAllowed = false;
      }
    }

    /// <summary>
    /// Always targets duct curves, whatever isAngledComponent holds.
    /// </summary>
    public override CRevElementFilter targetElementFilter()
    {
      CRevElementFilter returnValue = null;
      CRevCategoryFilterRule catFilterRule;

      returnValue = new CRevElementFilter();
      catFilterRule = new CRevCategoryFilterRule();
      catFilterRule.addCondition(BuiltInCategory.OST_DuctCurves);
      returnValue.addRule(catFilterRule);

      GC.KeepAlive(this);
      return returnValue;
    }
  }
}
