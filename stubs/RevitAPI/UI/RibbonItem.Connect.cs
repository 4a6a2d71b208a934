// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Windows.Media;

namespace Autodesk.Revit.UI;

public abstract partial class RibbonItem
{
	private ContextualHelp contextualHelp;

	// Held as object: a field of a WPF type would keep the class from loading where WPF is absent (Mono).
	private object toolTipImage;

	public ImageSource ToolTipImage { get => (ImageSource)toolTipImage; set => toolTipImage = value; }

	public void SetContextualHelp(ContextualHelp contextualHelp) => this.contextualHelp = contextualHelp;

	public ContextualHelp GetContextualHelp() => contextualHelp;
}
