// Stand-in for Autodesk.Revit.DB.FamilyManager of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>The types and parameters of a family document; each type holds a value for each family parameter.</summary>
public partial class FamilyManager
{
	private readonly Document document;

	private readonly List<FamilyType> types;

	private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();

	internal FamilyManager(Document document, IEnumerable<string> typeNames)
	{
		this.document = document;
		types = typeNames.Select(n => new FamilyType(n)).ToList();
		CurrentType = types.FirstOrDefault();
	}

	public FamilyTypeSet Types => new FamilyTypeSet(types);

	public FamilyType CurrentType { get; set; }

	public FamilyParameterSet Parameters => new FamilyParameterSet(parameters);

	public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

	public FamilyParameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);

	public FamilyParameter get_Parameter(Definition definition) => parameters.FirstOrDefault(p => p.Definition == definition);

	public FamilyType NewType(string typeName)
	{
		FamilyType type = new FamilyType(typeName);
		if (CurrentType != null)
		{
			foreach (KeyValuePair<FamilyParameter, object> value in CurrentType.values)
			{
				type.values[value.Key] = value.Value;
			}
		}
		types.Add(type);
		CurrentType = type;
		return type;
	}

	public void DeleteCurrentType()
	{
		types.Remove(CurrentType);
		CurrentType = types.FirstOrDefault();
	}

	/// <summary>
	/// The value is stored without checking it against the parameter's storage type, whereas Revit
	/// throws ArgumentException on a mismatch.
	/// </summary>
	public void Set(FamilyParameter familyParameter, double value) => CurrentType.values[familyParameter] = value;

	public void Set(FamilyParameter familyParameter, int value) => CurrentType.values[familyParameter] = value;

	public void Set(FamilyParameter familyParameter, string value) => CurrentType.values[familyParameter] = value;

	public void Set(FamilyParameter familyParameter, ElementId value) => CurrentType.values[familyParameter] = value;

	public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
	{
		// groupTypeId and specTypeId are ignored and every parameter stores doubles, whereas Revit
		// takes the storage type from the spec.
		FamilyParameter parameter = new FamilyParameter(new InternalDefinition(parameterName, StorageType.Double), isInstance);
		parameters.Add(parameter);
		return parameter;
	}

	public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
	{
		if (familyParameter != null)
		{
			familyParameter.associated.Add(elementParameter);
		}
	}
}
