// Stand-in for Autodesk.Revit.DB.Definitions of the Autodesk Revit API (the host program, which is not rebuilt): called members only (by the maker's helper library).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Definitions
{
	private readonly List<ExternalDefinition> definitions = new List<ExternalDefinition>();

	public Definition get_Item(string name) => definitions.FirstOrDefault(d => d.Name == name);

	/// <summary>A new definition; values of text specs are stored as text, others as numbers.</summary>
	public Definition Create(ExternalDefinitionCreationOptions options)
	{
		ExternalDefinition definition = new ExternalDefinition
		{
			Name = options.Name,
			GUID = options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID,
			DataType = options.Type,
			StorageType = options.Type.TypeId.StartsWith("autodesk.spec:spec.string") ? StorageType.String
				: options.Type.TypeId.StartsWith("autodesk.spec:spec.int") || options.Type.TypeId.StartsWith("autodesk.spec:spec.bool") ? StorageType.Integer
				: StorageType.Double,
		};
		definitions.Add(definition);
		return definition;
	}
}
