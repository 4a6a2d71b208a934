/*
 * Code-behind for a control with a DataGrid; focusing a grid cell opens it for editing with its
 * text selected.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DiagramUC
    {
        public DiagramUC()
        {
            InitializeComponent();
        }

        private void DataGrid_CellGotFocus(object sender, RoutedEventArgs e)
        {
            // Only an exact DataGridCell source counts, so focus landing on an element inside a
            // cell is ignored.
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                DataGrid? dg = sender as DataGrid;
                dg?.BeginEdit(e);

                // The search runs after BeginEdit, so it can find a TextBox that appears only in
                // edit mode.
                Control? textBox = StaticDialogUtils.FindVisualChild<TextBox>((e.OriginalSource as DataGridCell))!;
                if (textBox != null)
                {
                    textBox.Focus();
                    if (textBox is TextBox)
                    {
                        (textBox as TextBox)?.SelectAll();
                    }
                }
            }
        }
    }
}
