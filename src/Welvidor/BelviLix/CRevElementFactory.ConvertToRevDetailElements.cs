using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevElementFactory
	{
		/// <summary>
		/// Wraps each element as the detailed element of its kind, in list order. With
		/// useProgressBar a progress bar counts the elements; cancelling it stops the conversion
		/// and returns the elements done so far.
		/// </summary>
		public static List<CRevDetailedElement> convertToRevDetailElements(List<Element> elements, bool useProgressBar)
		{
			var result = new List<CRevDetailedElement>();
			if (elements == null)
				return result;
			using (CRevThreadedProgressBar progressBar = useProgressBar ? new CRevThreadedProgressBar() : null)
			{
				progressBar?.start(0, elements.Count, 1, CRevString.localStr(74100, "Reading elements"), string.Empty, true);
				foreach (Element element in elements)
				{
					if (element != null)
						result.Add(instance.createDetailedElement(element));
					if (progressBar != null && !progressBar.step())
						break;
				}
				progressBar?.stop();
			}
			return result;
		}
	}
}
