using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class CRevRoutingToolBarVM
	{
		/// <summary>
		/// The size chosen in the toolbar becomes the size to draw; a size text that does not
		/// parse leaves the previous one.
		/// </summary>
		private void onSizeSelectionChanged()
		{
			DimensionData size = activeSize();
			if (size != null)
			{
				m_dialogData.selectedSize = size;
			}
		}
	}
}
