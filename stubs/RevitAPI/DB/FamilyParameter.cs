// Stand-in for Autodesk.Revit.DB.FamilyParameter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FamilyParameter
{
	internal readonly List<Parameter> associated = new List<Parameter>();

	internal FamilyParameter(Definition definition, bool isInstance)
	{
		Definition = definition;
		IsInstance = isInstance;
	}

	public Definition Definition { get; }

	public bool IsInstance { get; }

	public bool IsShared => false;

	public string Formula { get; internal set; }

	public bool IsDeterminedByFormula => !string.IsNullOrEmpty(Formula);

	public StorageType StorageType => Definition.StorageType;

	public ParameterSet AssociatedParameters => new ParameterSet(associated);
}
