// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.DataStorage of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.ExtensibleStorage;

/// <summary>An element that only carries entities.</summary>
public partial class DataStorage : Element
{
	public static DataStorage Create(Document document) => document.AddElement(new DataStorage());
}
