// Replaces the DragHandle that the maker's WPF library carries (GongSolutions.Wpf.DragDrop, not served by NuGet): a button that drags its data context.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GongSolutions.Wpf.DragDrop
{
    public partial class DragHandle : Button
    {
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed && DataContext != null)
                System.Windows.DragDrop.DoDragDrop(this, DataContext, DragDropEffects.Move);
        }
    }
}
