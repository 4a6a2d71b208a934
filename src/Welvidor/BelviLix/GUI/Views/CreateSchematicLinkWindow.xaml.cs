/*
 * Code-behind for a modeless window; the constructor only loads its XAML layout.
 */
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.GUI.Views
{
   public partial class CreateSchematicLinkWindow : ModelessWindowBase
   {
      public CreateSchematicLinkWindow() : base()
      {
         InitializeComponent();
      }


   }
}
