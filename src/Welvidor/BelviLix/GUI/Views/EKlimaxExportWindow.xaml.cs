using System.Windows;
using System.Windows.Controls;

using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for EKlimaxExportWindow.xaml
	/// </summary>
	public partial class EKlimaxExportWindow : WindowBase
	{
		#region Construction
		
		/// <summary>
		/// Constructor
		/// </summary>
		public EKlimaxExportWindow()
		{
			// Only builds the XAML components; the export work comes from bindings and WindowBase.
			InitializeComponent();
		}
		
		#endregion
	}
}
