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

		private void createSizeListForDuct()
		{
			fillSizeList(m_dialogData.selectedCurveType.nominalSizes);
		}

		private void createSizeListForPipe()
		{
			var diameters = new System.Collections.Generic.List<double>();
			foreach (DimensionData size in CRevPipeType.allPipeSizes(m_dialogData.selectedCurveType.curveType.Document).Keys)
			{
				diameters.Add(size.Diameter);
			}
			diameters.Sort();
			fillSizeList(diameters);
		}

		private void createSizeListForCableTray()
		{
			fillSizeList(m_dialogData.selectedCurveType.nominalSizes);
		}

		private void createSizeListForConduit()
		{
			fillSizeList(m_dialogData.selectedCurveType.nominalSizes);
		}

		/// <summary>
		/// A round serie lists the sizes as diameters; a rectangular or oval one offers them as
		/// widths and as heights.
		/// </summary>
		private void fillSizeList(System.Collections.Generic.List<double> sizes)
		{
			circSizes.Clear();
			widthSizes.Clear();
			heightSizes.Clear();
			foreach (double size in sizes)
			{
				if (isRectOvalSerieSelected)
				{
					widthSizes.Add(size);
					heightSizes.Add(size);
				}
				else
				{
					circSizes.Add(size);
				}
			}
		}
	}
}
