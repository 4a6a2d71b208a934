// Stand-in for Autodesk.Revit.DB.Events.DocumentSynchronizingWithCentralEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public partial class DocumentSynchronizingWithCentralEventArgs : System.EventArgs
{
	internal DocumentSynchronizingWithCentralEventArgs(Document document)
	{
		Document = document;
	}

	public Document Document { get; }
}
