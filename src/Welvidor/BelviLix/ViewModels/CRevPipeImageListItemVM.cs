/*
 * Pipe variant of the curve image list item. Its three constructors forward unchanged to
 * CRevCurveImageListItemVM, and it has no constructor taking only an image and text.
 */
using System.Drawing;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
	[DefaultMember("Item")]
	public class CRevPipeImageListItemVM : CRevCurveImageListItemVM
	{
		public CRevPipeImageListItemVM(string imagePath, string text, long id)
			: base(imagePath, text, id)
		{
		}

		public CRevPipeImageListItemVM(Image image, string text, string text2, long id)
			: base(image, text, text2, id)
		{
		}

		public CRevPipeImageListItemVM(Image image, string text, long id)
			: base(image, text, id)
		{
		}
	}
}
