// Stand-in for Autodesk.Revit.DB.Events.DocumentSavingEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public partial class DocumentSavingEventArgs : System.EventArgs
{
	internal DocumentSavingEventArgs(Document document)
	{
		Document = document;
	}

	public Document Document { get; }
}
