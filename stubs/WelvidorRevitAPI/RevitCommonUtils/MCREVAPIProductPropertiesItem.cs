// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): one product property given through the API (kind, value, unit).
namespace Welvidor.RevitCommonUtils;

public partial class MCREVAPIProductPropertiesItem
{
	public APIProductPropertyTypeEnum Type { get; set; }

	public string Value { get; set; }

	public string Unit { get; set; }
}
