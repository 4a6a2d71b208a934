/*
 * Code-behind for a window built on CRevFilterableWindow; it runs the base constructor and then
 * loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.BelviLix.GUI.Interfaces;

namespace Welvidor.BelviLix.GUI.Views
{
   public partial class SetIfcTypeToolWindow : CRevFilterableWindow
   {
      public SetIfcTypeToolWindow()
         : base()
      {
         this.InitializeComponent();
      }
   }
}
