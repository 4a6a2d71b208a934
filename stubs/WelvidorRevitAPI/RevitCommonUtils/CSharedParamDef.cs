// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the definition of one shared parameter
// (its id, name and GUID) and its binding to categories of a document.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CSharedParamDef : CParamDef
{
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

	public CSharedParamDef(CSharedParamId id)
		: base((int)id, Enum.IsDefined(typeof(CSharedParamId), id) ? id.ToString() : "BelviLix " + (int)id)
	{
		sharedId = id;
	}

	public CSharedParamId sharedId { get; }

	public Guid guid => GuidOf(sharedId);

	/// <summary>Binds the parameter to the category for instances of the document.</summary>
	public bool bindToCategory(Document doc, BuiltInCategory category) => bindToCategories(doc, new List<BuiltInCategory> { category });

	/// <summary>Binds the parameter (from the document's shared parameter file) to instances of the categories.</summary>
	public bool bindToCategories(Document doc, IEnumerable<BuiltInCategory> categories)
	{
		Autodesk.Revit.ApplicationServices.Application app = doc.Application;
		DefinitionFile file = app.OpenSharedParameterFile();
		if (file == null)
			return false;
		DefinitionGroup group = file.Groups.get_Item("BelviLix") ?? file.Groups.Create("BelviLix");
		Definition definition = group.Definitions.get_Item(Name)
			?? group.Definitions.Create(new ExternalDefinitionCreationOptions(Name, SpecTypeId.String.Text) { GUID = guid });
		CategorySet set = app.Create.NewCategorySet();
		foreach (BuiltInCategory c in categories)
			set.Insert(Category.GetCategory(doc, c));
		InstanceBinding binding = app.Create.NewInstanceBinding(set);
		return doc.ParameterBindings.Insert(definition, binding) || doc.ParameterBindings.ReInsert(definition, binding);
	}
}
