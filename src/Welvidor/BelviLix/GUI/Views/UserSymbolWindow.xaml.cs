/*
 * Code-behind for a WPF window; the constructor only loads the XAML-defined content through
 * InitializeComponent and adds no logic.
 */
using Welvidor.BelviLix.GUI.ViewModels;

using Welvidor.WPFAPI.Views.UserControls;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class UserSymbolWindow : WindowBase
	{
		#region Construnction

		/// <summary>
		/// Constructor
		/// </summary>
		public UserSymbolWindow()
		{
            InitializeComponent();
		}

		#endregion
	}
}
