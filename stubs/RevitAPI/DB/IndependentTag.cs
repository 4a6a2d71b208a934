// Stand-in for Autodesk.Revit.DB.IndependentTag of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class IndependentTag : Element
{
	internal ElementId TaggedId { get; set; } = ElementId.InvalidElementId;

	public XYZ TagHeadPosition { get; set; }

	public bool HasLeader { get; set; }

	public TagOrientation TagOrientation { get; set; }

	public ElementId GetFirstTaggedLocalElementId() => TaggedId;

	/// <summary>
	/// The tagMode argument is ignored here, while Revit uses it to choose a category,
	/// multi-category or material tag.
	/// </summary>
	public static IndependentTag Create(Document document, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt)
	{
		Element tagged = document.GetElement(referenceToTag);
		IndependentTag tag = new IndependentTag { TaggedId = referenceToTag.ElementId, OwnerViewId = ownerDBViewId, HasLeader = addLeader, TagOrientation = tagOrientation, TagHeadPosition = pnt };
		string name = tagged?.Category?.BuiltInCategory.ToString();
		if (name != null && (System.Enum.TryParse(name + "Tags", out BuiltInCategory tagCategory) || System.Enum.TryParse(name.TrimEnd('s') + "Tags", out tagCategory)))
		{
			tag.Category = document.GetCategory(tagCategory);
		}
		return document.AddElement(tag);
	}
}
