// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Windows.Media;

namespace Autodesk.Revit.UI;

public partial class PushButton
{
	// Held as object: a field of a WPF type would keep the class from loading where WPF is absent (Mono).
	private object image;

	private object largeImage;

	public ImageSource Image { get => (ImageSource)image; set => image = value; }

	public ImageSource LargeImage { get => (ImageSource)largeImage; set => largeImage = value; }
}
