using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
   /// <summary>
   /// Interaction logic for DiversityFactorWindow.xaml
   /// </summary>
   public partial class DiversityFactorWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
	{
		public DiversityFactorWindow()
      {
         // Builds the XAML layout; the OK button's Click handler is wired here.
         InitializeComponent();
      }		
	}
}
