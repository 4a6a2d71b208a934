// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the definition of one shared parameter
// (its id, name and GUID) and its binding to categories of a document.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Welvidor.RevitCommonUtils;

public partial class CSharedParamDef : CParamDef
{
	private const string GroupName = "BelviLix";

	private readonly Application m_app;

	/// <summary>GUIDs of the shared parameters: a fixed prefix and the id's number.</summary>
	public static Guid GuidOf(CSharedParamId id) => new Guid(0x5745_4C56, 0x5250, 0x4944, BitConverter.GetBytes((long)(int)id));

	/// <summary>The id a shared-parameter GUID stands for, or null for another GUID.</summary>
	public static CSharedParamId? IdOf(Guid guid)
	{
		byte[] b = guid.ToByteArray();
		if (BitConverter.ToInt32(b, 0) != 0x5745_4C56 || BitConverter.ToInt16(b, 4) != 0x5250 || BitConverter.ToInt16(b, 6) != 0x4944)
			return null;
		return (CSharedParamId)(int)BitConverter.ToInt64(b, 8);
	}

	public CSharedParamDef(CSharedParamId id, Application app)
		: base((int)id, Enum.IsDefined(typeof(CSharedParamId), id) ? id.ToString() : "BelviLix " + (int)id)
	{
		sharedId = id;
		m_app = app;
	}

	public CSharedParamId sharedId { get; }

	public Guid guid => GuidOf(sharedId);

	/// <summary>The parameter's definition in the session's shared parameter file (added there when missing); null without a file.</summary>
	public ExternalDefinition externalDefinition
	{
		get
		{
			DefinitionFile file = m_app.OpenSharedParameterFile();
			if (file == null)
				return null;
			DefinitionGroup group = file.Groups.get_Item(GroupName) ?? file.Groups.Create(GroupName);
			return (group.Definitions.get_Item(Name)
				?? group.Definitions.Create(new ExternalDefinitionCreationOptions(Name, new ForgeTypeId("autodesk.spec:spec.string-2.0.0")) { GUID = guid })) as ExternalDefinition;
		}
	}

	/// <summary>Binds the parameter to the category for instances of the document.</summary>
	public bool bindToCategory(Document doc, BuiltInCategory category) => bindToCategories(doc, new List<BuiltInCategory> { category });

	/// <summary>Binds the parameter to instances of the categories.</summary>
	public bool bindToCategories(Document doc, IEnumerable<BuiltInCategory> categories)
	{
		ExternalDefinition definition = externalDefinition;
		if (definition == null)
			return false;
		CategorySet set = new CategorySet();
		foreach (BuiltInCategory c in categories)
			set.Insert(Category.GetCategory(doc, c));
		InstanceBinding binding = new InstanceBinding(set);
		return doc.ParameterBindings.Insert(definition, binding) || doc.ParameterBindings.ReInsert(definition, binding);
	}
}
