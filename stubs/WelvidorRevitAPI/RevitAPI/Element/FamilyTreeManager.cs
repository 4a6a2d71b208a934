// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the types and instances a provider gives, by type.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

public partial class FamilyTreeManager
{
	private readonly IElementProvider m_provider;

	public FamilyTreeManager(IElementProvider provider, FamilyTreeManagerInitMode mode)
	{
		m_provider = provider;
	}

	/// <summary>Set when the model changed, so that users of the tree know to refresh what they took from it.</summary>
	public bool changesDone { get; set; }

	/// <summary>The element types of the category among the provided elements of the document.</summary>
	public List<Element> ElementTypes(Document doc, BuiltInCategory category)
	{
		return m_provider.Elements.Where(e => e is ElementType && e.Document == doc && e.CategoryOf64() == (long)category).ToList();
	}

	public List<T> Instances<T>() where T : Element => m_provider.Elements.OfType<T>().Where(e => !(e is ElementType)).ToList();

	public List<T> InstancesByType<T>(ElementId typeId) where T : Element => Instances<T>().Where(e => e.GetTypeId() == typeId).ToList();
}
