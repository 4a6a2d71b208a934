// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit): spec and unit of a parameter.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit;
using Parameter = Autodesk.Revit.DB.Parameter;

public static partial class ParameterHelpers
{
	public static ForgeTypeId GetSpecTypeId(Definition definition) => definition.GetDataType();

	public static ForgeTypeId GetUnitTypeId(Parameter parameter) => parameter.GetUnitTypeId();
}
