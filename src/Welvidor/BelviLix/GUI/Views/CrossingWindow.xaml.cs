/*
 * Code-behind for a modeless window that hosts a supplied preview control and resizes as its
 * preview area expands or collapses. The window starts collapsed, and both XAML-wired handlers go
 * through SetExpanded.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.Interfaces;

namespace Welvidor.BelviLix.GUI.Views
{
   /// <summary>
   /// Window for pipe tee insertion. 
   /// </summary>
   public partial class CrossingWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase, IRevUserControlHost
   {
      /// <summary>
      /// When collapsed, MinWidth and MaxWidth both take this value, so the window is held at 330.
      /// </summary>
      const double CollpasedMinWidth = 330;
      const double ExpandedMinWidth = 595;

      /// <summary>
      /// Default constructor
      /// </summary>
      public CrossingWindow()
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

      private void SetExpanded( bool expanded )
      {
         // Expanded, the window opens at 595 with no upper limit; collapsed, a NaN Width returns
         // sizing to automatic, held at 330 by the equal limits.
         MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
         MaxWidth = expanded ? double.PositiveInfinity : CollpasedMinWidth;
         Width = expanded ? ExpandedMinWidth : double.NaN;
      }
   }
}
