using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
   /// <summary>
   /// Interaction logic for DockablePage.xaml
   /// </summary>
   public partial class DockablePage : Page
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public DockablePage()
      {
         // Creates the page with only the empty mainGrid from its XAML.
         InitializeComponent();
      }
   }
}
