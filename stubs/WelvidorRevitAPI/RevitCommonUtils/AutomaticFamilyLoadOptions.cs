// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): family loading that asks the user nothing.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class AutomaticFamilyLoadOptions : IFamilyLoadOptions
{
}
