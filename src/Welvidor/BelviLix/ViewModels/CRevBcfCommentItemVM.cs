using System.Windows.Media.Imaging;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// One comment of the current BCF topic, with the snapshot of its viewpoint.
	/// </summary>
	public class CRevBcfCommentItemVM : SimpleItemVM
	{
		public virtual BitmapImage BitmapImage
		{
			get { return PropertyValue<BitmapImage>("BitmapImage"); }
			set { SetPropertyValue<BitmapImage>("BitmapImage", value); }
		}
	}
}
