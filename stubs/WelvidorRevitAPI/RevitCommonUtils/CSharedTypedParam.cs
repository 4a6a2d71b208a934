// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): shared parameters named together with their id.
namespace Welvidor.RevitCommonUtils;

public partial class CSharedTypedParam
{
	public static readonly CSharedTypedParam SpaceCoolDry = new CSharedTypedParam(CSharedParamId.SpaceCoolDry);
	public static readonly CSharedTypedParam SpaceHeatDry = new CSharedTypedParam(CSharedParamId.SpaceHeatDry);
	public static readonly CSharedTypedParam SpaceSupplyAirDry = new CSharedTypedParam(CSharedParamId.SpaceSupplyAirDry);
	public static readonly CSharedTypedParam SpaceTotSensible = new CSharedTypedParam(CSharedParamId.SpaceTotSensible);

	private CSharedTypedParam(CSharedParamId id)
	{
		ID = id;
	}

	public CSharedParamId ID { get; }
}
