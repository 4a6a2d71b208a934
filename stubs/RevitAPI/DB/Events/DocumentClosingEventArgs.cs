// Stand-in for Autodesk.Revit.DB.Events.DocumentClosingEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public partial class DocumentClosingEventArgs : System.EventArgs
{
	internal DocumentClosingEventArgs(Document document)
	{
		Document = document;
	}

	public Document Document { get; }

	public int DocumentId => Document.GetHashCode();

	public bool Cancellable => true;

	public bool IsCancelled { get; private set; }

	public void Cancel() => IsCancelled = true;
}
