// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit): spec and unit of a parameter.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit;
using Parameter = Autodesk.Revit.DB.Parameter;

public static partial class ParameterHelpers
{
	public static ForgeTypeId GetSpecTypeId(Definition definition) => definition.GetDataType();

	/// <summary>The unit the document shows the parameter's values in.</summary>
	public static ForgeTypeId GetUnitTypeId(Parameter parameter)
	{
		return parameter.Element.Document.GetUnits().GetFormatOptions(parameter.Definition.GetDataType()).GetUnitTypeId();
	}
}
