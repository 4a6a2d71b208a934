using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for SchematicAssemblyWindow.xaml
	/// </summary>
	public partial class SchematicAssemblyWindow : WindowBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SchematicAssemblyWindow()
		{
			// Builds the schematic assembly controls from XAML; there is no extra setup here.
			InitializeComponent();
		}
	}
}
