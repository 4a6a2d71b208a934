/*
 * Editing behaviour for four data grids, stGrid, deGrid, daGrid and daBranchGrid. Each grid
 * refuses to finish a cell edit while any element in the editor's visual subtree reports a
 * validation error, found by the recursive IsValid walk. The private handlers make the grids
 * quicker to type into. Focusing a cell starts editing and focuses and selects its first control.
 * A click on an unfocused text box only focuses it. Enter moves focus onward, and SelectAllText
 * selects a text box's contents.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class ConnectionToolAnglesUC : UserControl
    {
        public ConnectionToolAnglesUC()
        {
            InitializeComponent();
            // Cancelling CellEditEnding keeps the cell in edit mode, so a value with a validation
            // error cannot be committed. The same handler is repeated for each of the four grids.
            stGrid.CellEditEnding += (s, e) =>
            {
                if (!IsValid(e.EditingElement))
                {
                    e.Cancel = true;
                    return;
                }
                e.Cancel = false;
            };
            deGrid.CellEditEnding += (s, e) =>
            {
                if (!IsValid(e.EditingElement))
                {
                    e.Cancel = true;
                    return;
                }
                e.Cancel = false;
            };
            daGrid.CellEditEnding += (s, e) =>
            {
                if (!IsValid(e.EditingElement))
                {
                    e.Cancel = true;
                    return;
                }
                e.Cancel = false;
            };
            daBranchGrid.CellEditEnding += (s, e) =>
            {
                if (!IsValid(e.EditingElement))
                {
                    e.Cancel = true;
                    return;
                }
                e.Cancel = false;
            };
        }

        /// <summary>
        /// Checks if every input has valid value
        /// </summary>
        public bool IsValid(DependencyObject parent)
        {
            // Validate all the bindings on the parent
            if (Validation.GetHasError(parent))
            {
                // A single error ends the depth-first walk at once, without visiting the remaining
                // siblings.
                return false;
            }

            // Validate all the bindings on the children
            for (int i = 0; i != System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); ++i)
            {
                // For an editor holding a TextBox, the walk checks the editor, then the TextBox,
                // then the TextBox's own visual children. The first element found with an error
                // makes the whole result false.
                if (!IsValid((System.Windows.DependencyObject)System.Windows.Media.VisualTreeHelper.GetChild(parent, i)))
                {
                    return false;
                }
            }

            // Reached only when no element in the subtree has an error; a leaf with no children
            // passes once its own check passes.
            return true;
        }

        private void SelectivelyIgnoreMouseButton(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // When the source is not a UIElement, parent starts as null and the handler does
            // nothing.
            DependencyObject parent = e.OriginalSource as UIElement;
            while (parent != null && !(parent is TextBox))
                parent = VisualTreeHelper.GetParent(parent);

            if (parent != null)
            {
                var textBox = (TextBox)parent;
                // Only a click on a box without keyboard focus is swallowed: it focuses the box
                // and is marked handled. Later clicks on the focused box pass through normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        private void DataGrid_CellGotFocus(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // The exact type comparison means only focus landing on the DataGridCell itself starts
            // editing, not focus on a control inside it.
            if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.DataGridCell))
            {
                var dataGrid = (System.Windows.Controls.DataGrid)sender;
                // Edit mode is entered first so that the cell's editing content exists before the
                // search for a control inside it.
                dataGrid.BeginEdit(e);

                // Selecting all of the text lets typing replace the old value instead of appending
                // to it.
                var control = GetFirstChildByType<Control>(e.OriginalSource as System.Windows.Controls.DataGridCell);
                if (control != null)
                {
                    control.Focus();
                    if (control is TextBox tb)
                    {
                        tb.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that tests each child before that child's descendants, in
        /// index order, and returns the first match. prop itself is never tested, and the result is
        /// null when nothing matches.
        /// </summary>
        private T GetFirstChildByType<T>(DependencyObject prop) where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(prop); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(prop, i);

                if (child != null)
                {
                    T item = child as T;

                    if (item != null)
                    {
                        return item;
                    }

                    item = GetFirstChildByType<T>(child);

                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        private void DatagridTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var eOriginalSource = e.OriginalSource as UIElement;
            if (e.Key == Key.Enter && eOriginalSource != null)
            {
                // Marking Enter handled keeps the DataGrid's own Enter handling from running;
                // focus moves to the next element instead.
                e.Handled = true;
                eOriginalSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            // Acts only when the event came from a TextBox and ignores any other source.
            var tb = e.OriginalSource as TextBox;
            if (tb != null)
                tb.SelectAll();
        }
    }
}
