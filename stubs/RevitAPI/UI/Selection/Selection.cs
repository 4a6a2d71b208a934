// Stand-in for Autodesk.Revit.UI.Selection.Selection of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection;

/// <summary>
/// The selected elements. With no user, a pick takes the next selected element that the filter allows (the model file's
/// selection stands for what the user would pick; in a selected link, the linked model's selection); when none is left the pick
/// is cancelled, as Revit does on Esc.
/// </summary>
public partial class Selection
{
	private readonly Document document;

	private List<ElementId> ids;

	/// <summary>What the user picks, in turn: the model file's selection, which clearing or setting the selection leaves alone.</summary>
	private readonly List<ElementId> picks;

	private int picked;

	internal Selection(Document document)
	{
		this.document = document;
		ids = document.ModelSelection.ToList();
		picks = ids.ToList();
	}

	public ICollection<ElementId> GetElementIds() => ids.ToList();

	public void SetElementIds(ICollection<ElementId> elementIds)
	{
		ids = elementIds.ToList();
	}

	private IEnumerable<Element> Candidates(ISelectionFilter filter) => picks.Skip(picked).Select(document.GetElement).Where(e => e != null && (filter == null || filter.AllowElement(e)));

	/// <summary>Elements in the selected links: those selected in each linked model, placed as the link is.</summary>
	private IEnumerable<Reference> LinkedCandidates(ISelectionFilter filter) => picks.Skip(picked).Select(document.GetElement).OfType<RevitLinkInstance>()
		.Where(link => filter == null || filter.AllowElement(link))
		.SelectMany(link => link.GetLinkDocument().ModelSelection.Select(link.GetLinkDocument().GetElement).Where(e => e != null)
			.Select(e => new Reference(link.Id, link.GetTotalTransform().OfPoint(Centre(e))) { LinkedElementId = e.Id }))
		.Where(r => filter == null || filter.AllowReference(r, r.GlobalPoint));

	private static Autodesk.Revit.Exceptions.OperationCanceledException Cancelled(string prompt) => new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation" + (string.IsNullOrEmpty(prompt) ? "." : ": " + prompt));

	public Reference PickObject(ObjectType objectType) => PickObject(objectType, null, null);

	public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);

	public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => PickObject(objectType, selectionFilter, null);

	public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
	{
		if (objectType == ObjectType.LinkedElement)
		{
			Reference reference = LinkedCandidates(selectionFilter).FirstOrDefault() ?? throw Cancelled(statusPrompt);
			picked = picks.IndexOf(reference.ElementId) + 1;
			return reference;
		}
		Element element = Candidates(selectionFilter).FirstOrDefault() ?? throw Cancelled(statusPrompt);
		picked = picks.IndexOf(element.Id) + 1;
		return new Reference(element.Id, Centre(element));
	}

	public IList<Reference> PickObjects(ObjectType objectType) => PickObjects(objectType, null, null, null);

	public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt, null);

	public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter) => PickObjects(objectType, selectionFilter, null, null);

	public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => PickObjects(objectType, selectionFilter, statusPrompt, null);

	public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> preSelected)
	{
		List<Reference> references = objectType == ObjectType.LinkedElement ? LinkedCandidates(selectionFilter).ToList() : Candidates(selectionFilter).Select(e => new Reference(e.Id, Centre(e))).ToList();
		picked = picks.Count;
		return references;
	}

	public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt) => Candidates(selectionFilter).ToList();

	public XYZ PickPoint() => PickPoint(ObjectSnapTypes.None, null);

	public XYZ PickPoint(string statusPrompt) => PickPoint(ObjectSnapTypes.None, statusPrompt);

	public XYZ PickPoint(ObjectSnapTypes snapSettings) => PickPoint(snapSettings, null);

	/// <summary>A point picked on the next selected element (its location); cancelled when none is left.</summary>
	public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt) => PickObject(ObjectType.PointOnElement, null, statusPrompt).GlobalPoint;

	private static XYZ Centre(Element element)
	{
		BoundingBoxXYZ box = element.get_BoundingBox(null);
		return box == null ? XYZ.Zero : (box.Min + box.Max) / 2;
	}
}
