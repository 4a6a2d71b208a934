// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the options a family is loaded with.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class FamilyLoadOptions : IFamilyLoadOptions
{
}
