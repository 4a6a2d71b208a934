using System;
using Welvidor.WPFAPI.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>  Interaction logic for PropertyDataGridUC.xaml </summary>
    public partial class PropertyDataGridUC : IDataGridTemplateProvider
    {
        /// <summary> flag to check click on clear value (breaks focus) </summary>
        private static readonly string focusBreak = "FB";

        /// <summary> Constructor </summary>
        public PropertyDataGridUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Select template by <see cref="IDataGridCellItemVM.EditType"/>
        /// </summary>
        /// <param name="item"> <see cref="IDataGridCellItemVM"/> </param>
        /// <param name="type"> <see cref="DataGridColumnTemplateType"/> </param>
        /// <returns> selected template or null </returns>
        /// <remarks> Called externally by <see cref="T:Welvidor.WPFAPI.Utils.DataGridExtenders.BindableTemplatedColumnsProperty"/> DependenciProperty
        /// <see href="http://stackoverflow.com/questions/966823/wpf-datagrid-can-columns-be-bound-and-have-templates/"/>  </remarks>
        public DataTemplate SelectTemplate(object item, DataGridColumnTemplateType type)
        {
            // Items that are not IDataGridCellItemVM get no template, so the column falls back to
            // its default cell content.
            var cellItemVM = item as IDataGridCellItemVM;
            if (cellItemVM == null)
                return null;

            // Type-only and name-only cells have no custom template yet; returning null leaves
            // them with the default look.
            if ((type == DataGridColumnTemplateType.TypesOnlyCell) || (type == DataGridColumnTemplateType.NameOnlyCell))
                return null; //in this version no template

            if (type == DataGridColumnTemplateType.NewValueCell)
            {
                // An EditType not listed here falls through to the final null, so a new edit type
                // needs its own case and a resource key.
                switch (cellItemVM.EditType)
                {
                    case DataGridCellEditType.NewValue:
                        // The key spelling must match the resource name in the XAML exactly; a
                        // mismatch makes the lookup return null without an error.
                        return Resources["newValueTempalte"] as DataTemplate;
                    case DataGridCellEditType.DoubleValue:
                        return Resources["doubleEditTemplate"] as DataTemplate;
                    case DataGridCellEditType.IntValue:
                        return Resources["intEditTemplate"] as DataTemplate;
                    case DataGridCellEditType.StringValue:
                        return Resources["txtEditTemplate"] as DataTemplate;
                    // Both list edit types share one selection template; only the bound values
                    // differ.
                    case DataGridCellEditType.ListValDouble:
                        return Resources["valueSelectTemplate"] as DataTemplate;
                    case DataGridCellEditType.ListValString:
                        return Resources["valueSelectTemplate"] as DataTemplate;
                }
            }

            return null;
        }

        /// <summary>
        /// Forcing <see cref="DataGrid"/> to be able select text in editing mode. 
        /// If it will caught focus from other place try get it back to selected cell
        /// </summary>
        /// <param name="sender"> <see cref="DataGrid"/> </param>
        /// <param name="e"> <see cref="RoutedEventArgs"/> </param>
        /// <remarks> Sometimes works oddly, but it's better solution so far. </remarks>
        private void DataGrid_CellGotFocus(object sender, RoutedEventArgs e)
        {
            //<remarks> To create a similar behavior to the native one: don't call BeginEdit() when the cell is readonly or being edited, and set focus back to the inner text box after the event. </remarks>
            if (e?.OriginalSource?.GetType() == typeof(DataGridCell))
            {
                var cell = (DataGridCell)e.OriginalSource;
                // A click on the clear button marks the cell with the focus-break flag, and the
                // next focus event on that cell is swallowed so edit mode is not restarted.
                if (string.Equals(cell.Tag?.ToString(), focusBreak))
                {
                    // The tag is reset to false rather than null so that the Convert.ToBoolean
                    // call below reads it as "not focused out".
                    cell.Tag = false;
                    return;
                }
                // A null tag converts to false; a tag that is neither a bool nor "true"/"false"
                // text would make this conversion throw.
                var focusOut = Convert.ToBoolean(cell.Tag);

                // Calling BeginEdit on a read-only cell or one already in edit mode would disturb
                // the native editing behaviour.
                if (cell.IsReadOnly || cell.IsEditing || focusOut) 
                    return;

                var dataGrid = (DataGrid)sender;
                dataGrid.BeginEdit(e);
                // A text box is preferred so that typing goes straight into the value; any other
                // control is the fallback.
                Control focusElement = StaticDialogUtils.FindVisualChild<TextBox>(e.OriginalSource as DataGridCell);
                if (focusElement == null)
                    focusElement = StaticDialogUtils.FindVisualChild<Control>(e.OriginalSource as DataGridCell);
                focusElement?.Focus();
            }
        }

        /// <summary>
        /// Set row edit to first column if it's possible
        /// </summary>
        /// <param name="sender"> <see cref="DataGridRow"/></param>
        /// <param name="e"> <see cref="MouseButtonEventArgs"/> (unused) </param>
        private void DataGridRowOnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataGridRow = sender as DataGridRow;
            // Columns are scanned left to right, and the first editable cell takes focus, which
            // then starts editing through the focus handler.
            for(var i = 0; i < TheDataGrid.Columns.Count; i++)
            {
                var cell = TheDataGrid.GetCell(dataGridRow, i);
                if (cell?.IsReadOnly == false)
                {
                    cell.Focus();
                    break;
                }
            }
        }

        /// <summary>
        /// Used to no loose focus after click on clear value
        /// </summary>
        /// <param name="sender"> <see cref="ButtonBase"/></param>
        /// <param name="e"> <see cref="RoutedEventArgs"/> (unused) </param>
        private void ClearButtonUc_OnClick(object sender, RoutedEventArgs e)
        {
            var cButton = sender as ButtonBase;
            // The tag is set only when the button sits inside a grid cell; buttons outside a cell
            // are ignored.
            var cell = StaticDialogUtils.FindVisualParent<DataGridCell>(cButton);
            if (cButton != null && cell != null)
                cell.Tag = focusBreak;
        }
    }
}
