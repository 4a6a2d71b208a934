// Stand-in for Autodesk.Revit.UI.ExternalEvent of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.UI;

/// <summary>An event an add-in raises to run its handler in the host's context: here Raise runs the handler at once.</summary>
public partial class ExternalEvent : IDisposable
{
	private readonly IExternalEventHandler handler;

	private ExternalEvent(IExternalEventHandler handler)
	{
		this.handler = handler;
	}

	public bool IsPending => false;

	public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

	public ExternalEventRequest Raise()
	{
		handler.Execute(UIApplication.Current);
		return ExternalEventRequest.Accepted;
	}

	public void Dispose()
	{
	}
}
