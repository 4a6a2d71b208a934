/*
 * List item carrying texts, an id and either a System.Drawing Image or the path of one, with
 * constructors for the usual combinations.
 */
using System.Drawing;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// List or tab item with one or two texts, an id and a preview image (or the path of one).
	/// </summary>
	public class CRevImageItemVM : SimpleItemVM
	{
		public CRevImageItemVM()
		{
		}

		public CRevImageItemVM(string text1)
		{
			Text1 = text1;
		}

		public CRevImageItemVM(string text1, string text2)
		{
			Text1 = text1;
			Text2 = text2;
		}

		/// <summary>
		/// Only the path is set here; Image is not assigned.
		/// </summary>
		public CRevImageItemVM(string imagePath, string text, long id)
		{
			ImagePath = imagePath;
			Text1 = text;
			Id = id;
		}

		public CRevImageItemVM(Image image, string text, string text2, long id)
		{
			Image = image;
			Text1 = text;
			Text2 = text2;
			Id = id;
		}

		public CRevImageItemVM(Image image, string text, long id)
		{
			Image = image;
			Text1 = text;
			Id = id;
		}

		/// <summary>
		/// Id is not assigned here and keeps whatever the base class holds by default.
		/// </summary>
		public CRevImageItemVM(Image image, string text)
		{
			Image = image;
			Text1 = text;
		}

		/// <summary>
		/// This is a System.Drawing image, kept in the base property store under the name "Image".
		/// </summary>
		public virtual Image Image
		{
			get { return PropertyValue<Image>("Image"); }
			set { SetPropertyValue<Image>("Image", value); }
		}

		public virtual string ImagePath
		{
			get { return PropertyValue<string>("ImagePath"); }
			set { SetPropertyValue<string>("ImagePath", value); }
		}
	}
}
