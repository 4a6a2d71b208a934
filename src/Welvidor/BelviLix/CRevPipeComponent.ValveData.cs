using Autodesk.Revit.DB;
using CQpd;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CRevPipeComponent
  {
    /// <summary>
    /// Reads a dry valve's data back from the element (what setInstanceParameters writes for a
    /// dry valve); the valve counts as dry when its opening ratio is there.
    /// </summary>
    private bool fetchDryValveData(CRevProductElement prodElem)
    {
      double openRatio = 0.0;
      if (!prodElem.Parameters.tryGetValue<double>(PredefParamId.RV_PIPEFITTING_DV_OPENRATIO_PARAM_ID, ref openRatio))
        return false;
      int accelerator = 0;
      double delay = 0.0;
      double accelPressureDrop = 0.0;
      prodElem.Parameters.tryGetValue<int>(PredefParamId.RV_PIPEFITTING_BOOL_DV_ACCELARATOR_EXISTS_PARAM_ID, ref accelerator);
      prodElem.Parameters.tryGetValue<double>(PredefParamId.RV_PIPEFITTING_DV_ACCELARATORDELAY_PARAM_ID, ref delay);
      prodElem.Parameters.tryGetValue(PredefParamId.RV_PIPEFITTING_DV_ACCELPRESSUREDROP_PARAM_ID, ref accelPressureDrop, UnitTypeId.Kilopascals);
      isDryValve = true;
      openingPressureRatio = openRatio;
      hasAccelarator = accelerator != 0;
      acceleratorDelay = delay;
      AccActivPressureDrop_kPa = accelPressureDrop;
      return true;
    }

    /// <summary>True when the dataset has the product family of the part class as a dry valve.</summary>
    private static unsafe bool checkIfDryValve(CMrvProject* project, partClassId partClass, string productFamilyId)
    {
      return MrvNative.isDryValve(project, partClass, productFamilyId);
    }

    /// <summary>
    /// Reads the zone valve's type and constant outlet pressure range from the dataset; false
    /// when the dataset has no zone valve data for the product.
    /// </summary>
    private unsafe bool fetchZoneValveData()
    {
      int valveType;
      double minPressure;
      double maxPressure;
      if (!MrvNative.zoneValveData(sourceProject, productFamilyId, out valveType, out minPressure, out maxPressure))
        return false;
      zoneValveType = (CRevZoneValveType)valveType;
      constZoneValveMinPressure_kpa = minPressure;
      constZoneValveMaxPressure_kpa = maxPressure;
      return true;
    }
  }
}
