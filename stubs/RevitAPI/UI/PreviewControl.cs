// Stand-in for Autodesk.Revit.UI.PreviewControl of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

/// <summary>A WPF control that shows a view of a document; nothing is drawn, its UIView is the view's.</summary>
public partial class PreviewControl : System.Windows.Controls.UserControl, IDisposable
{
	public PreviewControl(Document document, ElementId viewId)
	{
		Document = document;
		UIView = new UIView(viewId);
	}

	public Document Document { get; }

	public UIView UIView { get; }

	public void Dispose()
	{
	}
}
