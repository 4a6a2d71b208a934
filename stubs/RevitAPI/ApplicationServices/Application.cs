// Stand-in for Autodesk.Revit.ApplicationServices.Application of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices;

/// <summary>The running host: its open documents (opened from model files), user name and journal.</summary>
public partial class Application : ControlledApplication
{
	internal readonly List<Document> documents = new List<Document>();

	public DocumentSet Documents
	{
		get
		{
			DocumentSet set = new DocumentSet();
			foreach (Document document in documents)
			{
				set.Insert(document);
			}
			return set;
		}
	}

	public string Username { get; set; } = Environment.UserName;

	public double ShortCurveTolerance => 1.0 / 256;

	public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty);

	/// <summary>The journal comments written, in order.</summary>
	public List<string> Journal { get; } = new List<string>();

	public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;

	public void WriteJournalComment(string comment, bool timeStamp) => Journal.Add(timeStamp ? DateTime.Now.ToString("s") + " " + comment : comment);

	/// <summary>Opens a stand-in model file (see ModelFile) as a document of this application.</summary>
	public Document OpenDocumentFile(string fileName)
	{
		Document document = ModelFile.Read(fileName);
		document.Application = this;
		documents.Add(document);
		return document;
	}

	internal void RaiseFailuresProcessing(FailuresProcessingEventArgs args) => FailuresProcessing?.Invoke(this, args);
}
