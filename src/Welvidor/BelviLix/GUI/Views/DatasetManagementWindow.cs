/*
 * Window on WindowBase whose code-behind does nothing beyond loading its XAML content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for DatasetManagementWindow.xaml
	/// </summary>
	public partial class DatasetManagementWindow : WPFAPI.Views.Utils.WindowBase
	{
		public DatasetManagementWindow()
		{
			InitializeComponent();
		}
	}
}
