// Stand-in for Autodesk.Revit.DB.Events.DocumentSavingAsEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public partial class DocumentSavingAsEventArgs : System.EventArgs
{
	internal DocumentSavingAsEventArgs(Document document)
	{
		Document = document;
	}

	public Document Document { get; }
}
