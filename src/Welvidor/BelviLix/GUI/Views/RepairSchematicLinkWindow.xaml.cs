/*
 * Modeless window derived from ModelessWindowBase whose constructor only loads its markup.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class RepairSchematicLinkWindow : ModelessWindowBase
	{
		public RepairSchematicLinkWindow()
		{
			InitializeComponent();
		}
	}
}
