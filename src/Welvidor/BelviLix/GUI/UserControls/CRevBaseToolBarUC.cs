/*
 * Empty user control used as a shared base for toolbar controls.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	public class CRevBaseToolBarUC : UserControl
	{
		public CRevBaseToolBarUC()
		{
		}
	}
}
