// Stand-in for Autodesk.Revit.DB.UnitFormatUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB;

public static partial class UnitFormatUtils
{
	/// <summary>A value in internal units shown in the spec's display unit, rounded to its accuracy.</summary>
	public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing, FormatValueOptions options)
	{
		FormatOptions format = options?.FormatOptions ?? units.GetFormatOptions(specTypeId);
		double shown = UnitUtils.ConvertFromInternalUnits(value, format.UnitTypeId ?? UnitUtils.DefaultUnit(specTypeId));
		int decimals = Math.Max(0, (int)Math.Round(-Math.Log10(format.Accuracy > 0 ? format.Accuracy : 0.01)));
		return Math.Round(shown, decimals).ToString("F" + decimals, CultureInfo.CurrentCulture);
	}

	public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing) => Format(units, specTypeId, value, forEditing, null);
}
