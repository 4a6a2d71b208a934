// Stand-in for Autodesk.Revit.UI.UIDocument of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

/// <summary>A document as the user sees it: active view and selection (picks are answered from the selection).</summary>
public partial class UIDocument : System.IDisposable
{
	public UIDocument(Document document)
	{
		Document = document;
		Selection = new Autodesk.Revit.UI.Selection.Selection(document);
		Application = UIApplication.Current;
	}

	public Document Document { get; }

	public UIApplication Application { get; internal set; }

	public Autodesk.Revit.UI.Selection.Selection Selection { get; }

	public bool IsValidObject => true;

	public View ActiveView
	{
		get => Document.ActiveView;
		set => Document.ActiveView = value;
	}

	public View ActiveGraphicalView => Document.ActiveView;

	/// <summary>The element types posted for placement, in order; no user places them.</summary>
	public List<ElementType> PostedPlacements { get; } = new List<ElementType>();

	public IList<UIView> GetOpenUIViews() => Document.ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(Document.ActiveView.Id) };

	public void Dispose()
	{
	}

	public void RefreshActiveView()
	{
	}

	public void ShowElements(ICollection<ElementId> elementIds)
	{
	}

	public void PostRequestForElementTypePlacement(ElementType elementType) => PostedPlacements.Add(elementType);

	/// <summary>No user places anything: as when the user leaves placement at once (Revit then throws OperationCanceledException).</summary>
	public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol) => throw new Autodesk.Revit.Exceptions.OperationCanceledException("No user to place " + familySymbol.Name + ".");

	public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol, PromptForFamilyInstancePlacementOptions options) => PromptForFamilyInstancePlacement(familySymbol);
}
