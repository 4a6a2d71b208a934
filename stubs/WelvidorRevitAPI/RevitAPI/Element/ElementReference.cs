// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): an element named by its document and id.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

public partial class ElementReference : IEquatable<ElementReference>
{
	public ElementReference(Document document, ElementId id)
	{
		Document = document;
		Id = id;
	}

	public Document Document { get; }

	public ElementId Id { get; }

	/// <summary>The element, or null when the document no longer has it.</summary>
	public Element Element => Document?.GetElement(Id);

	public bool Equals(ElementReference other) => other is not null && other.Document == Document && other.Id == Id;

	public override bool Equals(object obj) => Equals(obj as ElementReference);

	public override int GetHashCode() => (Document?.GetHashCode() ?? 0) * 31 + (Id?.GetHashCode() ?? 0);
}
