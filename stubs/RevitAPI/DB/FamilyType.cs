// Stand-in for Autodesk.Revit.DB.FamilyType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FamilyType
{
	internal readonly Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();

	internal FamilyType(string name)
	{
		Name = name;
	}

	public string Name { get; }

	public bool HasValue(FamilyParameter familyParameter) => values.ContainsKey(familyParameter);

	public string AsString(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out object value) ? value as string : null;

	public double? AsDouble(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out object value) && value is double d ? d : null;

	public int? AsInteger(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out object value) && value is int i ? i : null;

	public ElementId AsElementId(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out object value) ? value as ElementId : null;
}
