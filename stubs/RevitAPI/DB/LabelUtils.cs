// Stand-in for Autodesk.Revit.DB.LabelUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>User-visible names: made from the enum names (RBS_PIPE_DIAMETER_PARAM → "Pipe Diameter").</summary>
public static partial class LabelUtils
{
	private static string Words(string name) => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(string.Join(" ", name.ToLowerInvariant().Split('_').Where(w => w != "rbs" && w != "param" && w != "ost" && w.Length > 0)));

	public static string GetLabelFor(BuiltInParameter parameter) => Words(parameter.ToString());

	public static string GetLabelFor(BuiltInCategory category) => category.ToString().Replace("OST_", string.Empty);

	public static string GetLabelForSpec(ForgeTypeId specTypeId) => Words(specTypeId.TypeId.Split(':').Last().Split('-').First());

	public static string GetLabelForUnit(ForgeTypeId unitTypeId) => Words(unitTypeId.TypeId.Split(':').Last().Split('-').First());

	public static string GetLabelForSymbol(ForgeTypeId symbolTypeId) => symbolTypeId.TypeId.Split(':').Last().Split('-').First();
}
