// Stand-in for Autodesk.Revit.UI.UIApplication of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI;

/// <summary>The running host's user interface over its application: the active document, the ribbon, posted commands.</summary>
public partial class UIApplication : IDisposable
{
	private readonly UIControlledApplication startedWith;

	public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
		: this(application, null)
	{
	}

	/// <summary>The stand-in host's form: the UIApplication over the ribbon that the add-ins built at start.</summary>
	public UIApplication(Autodesk.Revit.ApplicationServices.Application application, UIControlledApplication startedWith)
	{
		Application = application;
		this.startedWith = startedWith;
		Current = this;
	}

	/// <summary>The UIApplication an ExternalEvent hands its handler.</summary>
	internal static UIApplication Current { get; private set; }

	public Autodesk.Revit.ApplicationServices.Application Application { get; }

	private UIDocument activeUIDocument;

	public UIDocument ActiveUIDocument
	{
		get => activeUIDocument;
		set
		{
			activeUIDocument = value;
			if (value != null)
			{
				value.Application = this;
			}
		}
	}

	public AddInId ActiveAddInId => Application.ActiveAddInId;

	/// <summary>The commands posted, in order; the host runs none of them.</summary>
	public List<RevitCommandId> PostedCommands { get; } = new List<RevitCommandId>();

	public event EventHandler<IdlingEventArgs> Idling;

	public event EventHandler<ViewActivatedEventArgs> ViewActivated;

	public event EventHandler<ViewActivatingEventArgs> ViewActivating;

	public void PostCommand(RevitCommandId commandId) => PostedCommands.Add(commandId);

	public List<RibbonPanel> GetRibbonPanels(string tabName) => startedWith?.GetRibbonPanels(tabName) ?? new List<RibbonPanel>();

	public UIDocument OpenAndActivateDocument(string fileName)
	{
		ActiveUIDocument = new UIDocument(Application.OpenDocumentFile(fileName));
		return ActiveUIDocument;
	}

	/// <summary>Raised by the host when it has nothing else to do.</summary>
	public void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());

	/// <summary>Makes a view the active one, raising ViewActivating and ViewActivated.</summary>
	public void ActivateView(View view)
	{
		Document document = view.Document;
		View previous = document.ActiveView;
		ViewActivating?.Invoke(this, new ViewActivatingEventArgs(document, previous, view));
		document.ActiveView = view;
		ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document, previous, view));
	}

	public void Dispose()
	{
	}
}
