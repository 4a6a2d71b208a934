// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of predefined parameters, found on an element by their name.
namespace Welvidor.RevitCommonUtils;

/// <summary>Ids of predefined parameters; an element's parameter is found by the id's name.</summary>
public enum PredefParamId
{
	HVACECC_BOOL_IS_MEASURING_VALVE_PARAM_ID = 1,
	RVT_CP_INT_HVAC_SIZE_LOCKED_PARAM_ID = 2,
	RVT_RBS_FIXRURE_CONTINUOUS_DISCHARGE_PARAM_ID = 3,
	RVT_RBS_FIXTURE_APPLIANCE_TYPE_ENUM = 4,
	RV_CONST_ZONE_VALVE_OUTLET_PRESSURE_SHARED_PARAM_ID = 5,
	RV_DIFPRESSURE_PRESSURE_PARAM_ID = 6,
	RV_FLOW_PARAM_ID = 7,
	RV_PIPEFITTING_BOOL_DV_ACCELARATOR_EXISTS_PARAM_ID = 8,
	RV_PIPEFITTING_DV_ACCELARATORDELAY_PARAM_ID = 9,
	RV_PIPEFITTING_DV_ACCELPRESSUREDROP_PARAM_ID = 10,
	RV_PIPEFITTING_DV_OPENRATIO_PARAM_ID = 11,
	RV_SPECIAL_LOAD_UNIT_PARAM_ID = 12,
}
