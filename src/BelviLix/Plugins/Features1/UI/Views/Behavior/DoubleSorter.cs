/*
 * Exposes DoubleOrderComparer under this name, adding or changing nothing.
 */
using NorroVan.Utils;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
	public class DoubleSorter : DoubleOrderComparer
	{
	}
}
