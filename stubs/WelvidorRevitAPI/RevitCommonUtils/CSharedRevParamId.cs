// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of the shared parameters the Revit side keeps for itself.
namespace Welvidor.RevitCommonUtils;

public enum CSharedRevParamId
{
	ConnectorsPropertiesStorage = CSharedParamId.ConnectorsPropertiesStorage,
}
