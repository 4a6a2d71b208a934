// Stand-in for Autodesk.Revit.DB.ElementType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class ElementType : Element
{
	internal string familyName = string.Empty;

	public virtual string FamilyName => familyName;

	internal ElementTypeGroup TypeGroup => this is TextNoteType ? ElementTypeGroup.TextNoteType : ElementTypeGroup.None;

	/// <summary>A copy of this type under a new name, with the same parameter values, put into the document. As in Revit,
	/// a name that a type of the same kind (class, category and family) already has is refused.</summary>
	public virtual ElementType Duplicate(string name)
	{
		if (Document.elements.Values.OfType<ElementType>().Any(t => t.GetType() == GetType() && Equals(t.Category?.Id, Category?.Id) && t.FamilyName == FamilyName && t.Name == name))
			throw new Autodesk.Revit.Exceptions.ArgumentException("The name " + name + " is already in use.");
		ElementType copy = (ElementType)MemberwiseClone();
		copy.Id = ElementId.InvalidElementId;
		copy.UniqueId = System.Guid.NewGuid().ToString();
		copy.parameterList = parameterList.Select(p => new Parameter(copy, p.Definition, p.Value, p.GUID) { IsReadOnly = p.IsReadOnly }).ToList();
		copy.Name = name;
		return Document.AddElement(copy);
	}

	/// <summary>Only a renderer could draw it: no preview.</summary>
	public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) => null;
}
