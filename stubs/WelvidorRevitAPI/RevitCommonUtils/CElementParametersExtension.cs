// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): parameter writes called on the element itself.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class CElementParametersExtension
{
	public static bool setValue<T>(this Element element, ParameterKey key, T value) => CElementParameters.setValue(element, key, value);
}
