// Stand-in for Autodesk.Revit.DB.ElementFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class ElementFilter : System.IDisposable
{
	public void Dispose()
	{
	}

	public bool Inverted { get; protected set; }

	public bool PassesFilter(Element element) => Passes(element) != Inverted;

	public bool PassesFilter(Document document, ElementId elementId) => document.GetElement(elementId) is Element e && PassesFilter(e);

	internal abstract bool Passes(Element element);
}
