// Stand-in for Autodesk.Revit.ApplicationServices.ControlledApplication of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices;

public partial class ControlledApplication
{
	public string VersionNumber { get; set; } = "2024";

	public string VersionName => "Autodesk Revit " + VersionNumber;

	public LanguageType Language { get; set; } = LanguageType.English_USA;

	public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;

	public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

	public event EventHandler<DocumentSavingEventArgs> DocumentSaving;

	public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;

	public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;

	/// <summary>Raised by the host once every add-in has started.</summary>
	public void RaiseApplicationInitialized() => ApplicationInitialized?.Invoke(this, new ApplicationInitializedEventArgs());

	internal void RaiseDocumentChanged(DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);

	internal void RaiseDocumentSaving(DocumentSavingEventArgs args) => DocumentSaving?.Invoke(this, args);

	internal void RaiseDocumentSavingAs(DocumentSavingAsEventArgs args) => DocumentSavingAs?.Invoke(this, args);
}
