// Stand-in for Autodesk.Revit.DB.Units of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

/// <summary>The document's display units: one format a spec, metric by default.</summary>
public partial class Units
{
	private readonly Dictionary<ForgeTypeId, FormatOptions> formats = new Dictionary<ForgeTypeId, FormatOptions>();

	public Units(UnitSystem unitSystem)
	{
		UnitSystem = unitSystem;
	}

	public UnitSystem UnitSystem { get; }

	public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => formats.TryGetValue(specTypeId, out FormatOptions options) ? options : new FormatOptions(UnitUtils.DefaultUnit(specTypeId));

	public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) => formats[specTypeId] = options;
}
