/*
 * Makes the checkboxes in the SidePosGrid35 and SidePosGrid53 data grids behave as one
 * single-choice group. Checking a box clears every other realized checkbox in the visible grids.
 * Unchecking a box checks it again, so the user can only change the choice by checking another
 * box. Setting IsChecked from code raises these same handlers, so the bInProgramCheck flag blocks
 * re-entry while code changes the boxes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BelviLix.Plugins.Features1.UI.Views
{
    public partial class GenericAHUConnectionV : UserControl
    {
        /// <summary>
        /// True while this code changes checkboxes, so the Checked and Unchecked events that those
        /// changes raise are ignored.
        /// </summary>
        private bool bInProgramCheck = false;

        public GenericAHUConnectionV()
        {
            InitializeComponent();
        }

        void CheckAll_Checked(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox))
            {
                return;
            }
            // Without this guard, clearing a box below would fire CheckAll_UnChecked, which would
            // check that box again.
            if (bInProgramCheck == true)
            {
                return;
            }
            bInProgramCheck = true;
            CheckBox currentCheckbox = sender as CheckBox;
            // Only grids shown on screen are scanned, so boxes in a hidden grid keep their state.
            if ((SidePosGrid35.IsVisible) == true)
            {
                // Maps a column index to the name of the checkbox inside that column's cell
                // template; this grid's lookup has five entries, for columns 0 to 4.
                Dictionary<int, string> dictSide35 = new Dictionary<int, string>()
                {
                    { 0, "SideGrid35_Col1" }, { 1, "SideGrid35_Col2" }, { 2, "SideGrid35_Col3" }, { 3, "SideGrid35_Col4" }, { 4, "SideGrid35_Col5" }
                };
                for (int i = 0; i < SidePosGrid35.Items.Count; i++)
                {
                    // ContainerFromIndex gives null for rows that have no generated container,
                    // such as virtualized rows, and those rows are skipped.
                    DependencyObject dependencyObject = SidePosGrid35.ItemContainerGenerator.ContainerFromIndex(i);
                    DataGridRow dR = dependencyObject as DataGridRow;
                    if (dR != null)
                    {
                        for (int col = 0; col < SidePosGrid35.Columns.Count; col++)
                        {
                            DataGridTemplateColumn currentCellTemplateColumn = SidePosGrid35.Columns[col] as DataGridTemplateColumn;
                            FrameworkElement currentCell = currentCellTemplateColumn.GetCellContent(dR);
                            if (currentCell != null && currentCellTemplateColumn != null)
                            {
                                // FindName looks up the named checkbox inside the template
                                // instance of this particular cell, not in the template
                                // definition.
                                CheckBox oneCheckbox = currentCellTemplateColumn.CellTemplate.FindName(dictSide35[col], currentCell) as CheckBox;
                                // The sender is skipped, so the box the user just checked stays
                                // checked while all others are cleared.
                                if (oneCheckbox != null && currentCheckbox != oneCheckbox)
                                {
                                    oneCheckbox.IsChecked = false;
                                }
                            }
                        }
                    }
                }
            }
            if ((SidePosGrid53.IsVisible) == true)
            {
                // The same clearing is done for the second grid, whose lookup has three entries,
                // for columns 0 to 2.
                Dictionary<int, string> dictSide53 = new Dictionary<int, string>()
                {
                    { 0, "SideGrid53_Col1" }, { 1, "SideGrid53_Col2" }, { 2, "SideGrid53_Col3" }
                };
                for (int i = 0; i < SidePosGrid53.Items.Count; i++)
                {
                    DependencyObject dependencyObject = SidePosGrid53.ItemContainerGenerator.ContainerFromIndex(i);
                    DataGridRow dR = dependencyObject as DataGridRow;
                    if (dR != null)
                    {
                        for (int col = 0; col < SidePosGrid53.Columns.Count; col++)
                        {
                            DataGridTemplateColumn currentCellTemplateColumn = SidePosGrid53.Columns[col] as DataGridTemplateColumn;
                            FrameworkElement currentCell = currentCellTemplateColumn.GetCellContent(dR);
                            if (currentCell != null && currentCellTemplateColumn != null)
                            {
                                CheckBox oneCheckbox = currentCellTemplateColumn.CellTemplate.FindName(dictSide53[col], currentCell) as CheckBox;
                                if (oneCheckbox != null && currentCheckbox != oneCheckbox)
                                {
                                    oneCheckbox.IsChecked = false;
                                }
                            }

                        }
                    }
                }
            }

            bInProgramCheck = false;
        }

        /// <summary>
        /// Re-checks any box the user unchecks. Because the flag is set at that moment, the Checked
        /// event that follows returns early and the other boxes are not scanned again.
        /// </summary>
        void CheckAll_UnChecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox))
            {
                return;
            }

            if (bInProgramCheck == true)
            {
                return;
            }
            bInProgramCheck = true;
            CheckBox currentCheckbox = sender as CheckBox;
            currentCheckbox.IsChecked = true;
            bInProgramCheck = false;
        }


    }
}
