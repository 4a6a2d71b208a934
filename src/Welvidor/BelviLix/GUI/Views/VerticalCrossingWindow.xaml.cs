/*
 * Code-behind for a modeless window that shows a supplied preview control and changes its width
 * limits as the preview section opens and closes. The constructor begins in the collapsed layout,
 * and both XAML-wired handlers go through SetExpanded.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.Interfaces;

namespace Welvidor.BelviLix.GUI.Views
{
   /// <summary>
   /// Window for vertical pipe tee insertion. 
   /// </summary>
   public partial class VerticalCrossingWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase, IRevUserControlHost
   {
      /// <summary>
      /// When collapsed, this value is both the minimum and the maximum width, which holds the
      /// window at 340.
      /// </summary>
      const double CollpasedMinWidth = 340;
      const double ExpandedMinWidth = 605;

      /// <summary>
      /// Default constructor
      /// </summary>
      public VerticalCrossingWindow()
      {
         InitializeComponent();
         SetExpanded(false);
      }
      /// <summary>
      /// Sets the preview control.
      /// </summary>
      /// <param name="userControl">The user control.</param>
      public void SetUserControl(UserControl userControl)
      {
         previewUC.PreviewControl = userControl;
      }

      private void OnPreviewExpanded(object sender, RoutedEventArgs e)
      {
         SetExpanded(true);
      }
      private void OnPreviewCollapsed(object sender, RoutedEventArgs e)
      {
         SetExpanded(false);
      }
      private void SetExpanded(bool expanded)
      {
         // Expanded, the window opens at 605 and can grow without limit; collapsed, a NaN Width
         // returns sizing to automatic, held at 340 by the equal limits.
         MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
         MaxWidth = expanded ? double.PositiveInfinity : CollpasedMinWidth;
         Width = expanded ? ExpandedMinWidth : double.NaN;
      }
   }
}
