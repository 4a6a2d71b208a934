/*
 * Each field kind has its own edit handler, and all of them go through copyColumnValue. That
 * method finds which selected row holds the edited field and at which column, then writes the
 * value into the same column of every other selected row. The shared flag m_copyingColumnValue is
 * set for the whole copy, so that handlers raised by those writes return at once instead of
 * copying again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A value edited in one selected wire type row is given to the same column of the other
    /// selected rows.
    /// </summary>
    internal partial class CRevWireTypeManagementVM
    {
        /// <summary>
        /// True only while copyColumnValue is writing to other rows; while it is set, every copy
        /// request is ignored.
        /// </summary>
        private bool m_copyingColumnValue;

        private void changeDoubleColumnValues(object sender, EventArgs e)
        {
            // The sender is cast to the field type that raised the event. isPE is unused here, and
            // the bool that setColumnValue returns is discarded by copyColumnValue.
            copyColumnValue(sender, (row, column, isPE) => row.setColumnValue(column, ((CRevDoubleField)sender).Value));
        }

        private void changeIntColumnValues(object sender, EventArgs e)
        {
            copyColumnValue(sender, (row, column, isPE) => row.setColumnValue(column, ((CRevIntField)sender).Value));
        }

        private void changeBoolColumnValues(object sender, EventArgs e)
        {
            copyColumnValue(sender, (row, column, isPE) => row.setColumnValue(column, ((CRevBoolField)sender).Value));
        }

        private void changeStringColumnValues(object sender, EventArgs e)
        {
            copyColumnValue(sender, (row, column, isPE) => row.setColumnValue(column, ((CRevStringField)sender).Value));
        }

        private void onListColumnValueChange(object sender, EventArgs e)
        {
            copyListValue(sender);
        }

        private void onPEListColumnValueChange(object sender, EventArgs e)
        {
            copyListValue(sender);
        }

        private void copyListValue(object sender)
        {
            // The sender is the list's collection view. When nothing is current, the copy is
            // skipped rather than spreading an empty choice to the other rows.
            object item = ((ListCollectionView)sender).CurrentItem;
            if (item == null)
            {
                return;
            }
            // List cells are written by column id rather than by index. isPE tells the PE list
            // apart from the other list of the same cell.
            copyColumnValue(sender, (row, column, isPE) => row.setColumnValue(row.columnIdAt(column), isPE, item));
        }

        /// <summary>
        /// Finds the selected row and column that hold the sender and hands the column, and
        /// whether it is the PE list, to setValue for each other selected row.
        /// </summary>
        private void copyColumnValue(object sender, Func<CRevWireTypeVM, int, bool, bool> setValue)
        {
            // Copying needs at least two selected rows; with one or none there is no other row to
            // write to.
            if (m_copyingColumnValue || wireTypeList == null || !wireTypeList.IsMultipleItemSelected)
            {
                return;
            }
            CRevWireTypeVM source = null;
            int column = -1;
            bool isPE = false;
            // The source is the first selected row whose cells contain the sender. If no row holds
            // it, column stays -1 and source stays null.
            foreach (CRevWireTypeVM row in wireTypeList.SelectedItems)
            {
                column = row.columnOf(sender, out isPE);
                if (column >= 0)
                {
                    source = row;
                    break;
                }
            }
            if (source == null)
            {
                return;
            }
            m_copyingColumnValue = true;
            try
            {
                // The loop runs over a copy of SelectedItems so that it is not broken if a write
                // changes the selection.
                foreach (CRevWireTypeVM row in new List<CRevWireTypeVM>(wireTypeList.SelectedItems))
                {
                    if (row != source)
                    {
                        // The source row's column index is reused for each other row, so all rows
                        // must keep the same cell order.
                        setValue(row, column, isPE);
                    }
                }
            }
            finally
            {
                // The flag is cleared in finally; otherwise a failed write would leave it set and
                // block every later copy.
                m_copyingColumnValue = false;
            }
        }
    }
}
