/*
 * Attached properties that keep WPF column collections in step with view-model data.
 * BindableColumns copies an ObservableCollection of DataGridColumn into DataGrid.Columns and
 * mirrors later changes through a CollectionChanged handler, which is stored per grid so it can be
 * detached when the collection is replaced. The four ColumnDefs properties take CRevGridColumnVM
 * collections and shape GridView columns, with cell templates from CRevDataGridDataTemplates:
 * ColumnDefs rebuilds every column, ColumnDefsSpace keeps and rewrites the first three and appends
 * the rest, ColumnDefsSpaceNote also keeps a trailing column, and ColumnDefsError only rewrites
 * columns that already exist.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Datagrid bindable columns behavior provides additional support for binding columns.
    /// </summary>
    public class DataGridColumnsBehavior
    {
        /// <summary>
        /// Bindable columns attached property
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty =
            DependencyProperty.RegisterAttached(
                "BindableColumns",
                typeof(ObservableCollection<DataGridColumn>),
                typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null, BindableColumnsPropertyChanged));

        /// <summary>
        /// Holds, per grid, the handler subscribed to the current columns collection; without it
        /// the old collection could not be unsubscribed and would keep changing the grid after
        /// being replaced.
        /// </summary>
        private static readonly DependencyProperty BindableColumnsHandlerProperty =
            DependencyProperty.RegisterAttached(
                "BindableColumnsHandler",
                typeof(System.Collections.Specialized.NotifyCollectionChangedEventHandler),
                typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null));
      
        /// <summary>
        /// Attaches observable collection of columns to specified datagrid
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }

        /// <summary>
        /// Gets collection of assigned co lumns to specified datagrid.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
        }

        /// <summary>
        /// Handles changes on bindable columns property.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void BindableColumnsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // The property only works on a DataGrid; on any other element grid is null and the
            // Clear call below throws.
            DataGrid grid = source as DataGrid;
            // Any value that is not an ObservableCollection<DataGridColumn> becomes null and is
            // treated like a cleared property.
            ObservableCollection<DataGridColumn> newValue = e.NewValue as ObservableCollection<DataGridColumn>;
            //Clear grid columns
            grid.Columns.Clear();

            // Unsubscribe from the collection being replaced before wiring the new one.
            ObservableCollection<DataGridColumn> oldValue = e.OldValue as ObservableCollection<DataGridColumn>;
            var oldHandler = grid.GetValue(BindableColumnsHandlerProperty) as System.Collections.Specialized.NotifyCollectionChangedEventHandler;
            if (oldValue != null && oldHandler != null)
                oldValue.CollectionChanged -= oldHandler;

            // A null collection leaves the grid with no columns.
            if (newValue == null)
                return;

            //Adds all defined columns to grid
            foreach (DataGridColumn clm in newValue)
            {
                // Columns keep the collection's order, which the index-based Move and Replace
                // cases below depend on.
                grid.Columns.Add(clm);
            }

            //Listen for changes on ViewModel columns collection
            System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = (sender, e2) =>
                {
                    var senderCollection = e2;
                    // ObservableCollection.Clear raises Reset with no NewItems, so in that case
                    // the grid is simply emptied.
                    if (senderCollection.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                    {
                        grid.Columns.Clear();

                        if (senderCollection.NewItems != null)
                        {
                            foreach (DataGridColumn clm in senderCollection.NewItems)
                                grid.Columns.Add(clm);
                        }
                    }
                    else if (senderCollection.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                    {
                        foreach (DataGridColumn clm in senderCollection.NewItems)
                            grid.Columns.Add(clm);
                    }
                    else if (senderCollection.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                    {
                        // Indexes are those of the source collection and hit the same grid columns
                        // only while both lists hold the same order.
                        grid.Columns.Move(senderCollection.OldStartingIndex, senderCollection.NewStartingIndex);
                    }
                    else if (senderCollection.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                    {
                        // Removal is by column instance, not by index.
                        foreach (DataGridColumn clm in senderCollection.OldItems)
                            grid.Columns.Remove(clm);
                    }
                    else if (senderCollection.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                    {
                        // An ObservableCollection replace swaps a single item, so only NewItems[0]
                        // is put at that index.
                        grid.Columns[senderCollection.NewStartingIndex] = senderCollection.NewItems[0] as DataGridColumn;
                    }

                };
            // Subscribe, then store the handler so the next property change can detach it.
            newValue.CollectionChanged += handler;
            grid.SetValue(BindableColumnsHandlerProperty, handler);
        }

        /// <summary>
        /// DataGridColumnVms (Columnsdefs) attached property
        /// </summary>
        public static readonly DependencyProperty ColumnDefsProperty =
            DependencyProperty.RegisterAttached(
                "ColumnDefs",
                typeof(ObservableCollection<CRevGridColumnVM>),
                typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null, ColumnDefsPropertyChanged));

        /// <summary>
        /// Column definitions for a GridView that keeps its first three columns and a trailing one;
        /// see ColumnDefsSpaceNotePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ColumnDefsSpaceNoteProperty =
            DependencyProperty.RegisterAttached(
                "ColumnDefsSpaceNote",
                typeof(ObservableCollection<CRevGridColumnVM>),
                typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null, ColumnDefsSpaceNotePropertyChanged));
        /// <summary>
        /// Column definitions for a GridView that keeps its first three columns and appends the
        /// rest.
        /// </summary>
        public static readonly DependencyProperty ColumnDefsSpaceProperty =
            DependencyProperty.RegisterAttached(
                "ColumnDefsSpace",
                typeof(ObservableCollection<CRevGridColumnVM>),
                typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null, ColumnDefsSpacePropertyChanged));
        
        /// <summary>
        /// Column definitions that only relabel the GridView's existing columns, never adding or
        /// removing any.
        /// </summary>
        public static readonly DependencyProperty ColumnDefsErrorProperty =
            DependencyProperty.RegisterAttached(
                "ColumnDefsError",
                typeof(ObservableCollection<CRevGridColumnVM>),
                typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null, ColumnDefsErrorPropertyChanged));

        /// <summary>
        /// Attaches columndef collection to specified datagrid (gridview).
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetColumnDefs(DependencyObject obj, ObservableCollection<CRevGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsProperty, value);
        }
        public static void SetColumnDefsSpace(DependencyObject obj, ObservableCollection<CRevGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsSpaceProperty, value);
        }
        public static void SetColumnDefsSpaceNote(DependencyObject obj, ObservableCollection<CRevGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsSpaceNoteProperty, value);
        }
        public static void SetColumnDefsError(DependencyObject obj, ObservableCollection<CRevGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsErrorProperty, value);
        }

        /// <summary>
        /// Gets columndefs (columndef collection) on specified datagrid.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ObservableCollection<CRevGridColumnVM> GetColumnDefs(DependencyObject obj)
        {
            return (ObservableCollection<CRevGridColumnVM>)obj.GetValue(ColumnDefsProperty);
        }
        public static ObservableCollection<CRevGridColumnVM> GetColumnDefsSpace(DependencyObject obj)
        {
            return (ObservableCollection<CRevGridColumnVM>)obj.GetValue(ColumnDefsSpaceProperty);
        }
        public static ObservableCollection<CRevGridColumnVM> GetColumnDefsSpaceNote(DependencyObject obj)
        {
            return (ObservableCollection<CRevGridColumnVM>)obj.GetValue(ColumnDefsSpaceNoteProperty);
        }
        public static ObservableCollection<CRevGridColumnVM> GetColumnDefsError(DependencyObject obj)
        {
            return (ObservableCollection<CRevGridColumnVM>)obj.GetValue(ColumnDefsErrorProperty);
        }
        /// <summary>
        /// Handles changes on columndefs property.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void ColumnDefsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Only a GridView target works; a null new value leaves the view with no columns.
            GridView gridView = source as GridView;
            ObservableCollection<CRevGridColumnVM> newValue = e.NewValue as ObservableCollection<CRevGridColumnVM>;

            // Every column is rebuilt, so any columns declared elsewhere for this GridView are
            // discarded.
            gridView.Columns.Clear();
            if (newValue == null)
                return;
            foreach (CRevGridColumnVM item in newValue)
            {
                // A new header style per column stretches the header content across the column
                // width.
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                // Image columns bind only Source1; text columns use both sources and colours and
                // pass "Red" where the other handlers pass "black".
                if (item.UseImageTemplate)
                {
                    gridView.Columns.Add(new GridViewColumn()
                    {
                        Header = item,
                        CellTemplate = CRevDataGridDataTemplates.CreateImageTemplate(item.Source1),
                        HeaderContainerStyle = columnHeaderStyle,
                    });
                }
                else
                {
                    gridView.Columns.Add(new GridViewColumn()
                    {
                        Header = item,
                        CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "Red"),
                        HeaderContainerStyle = columnHeaderStyle,
                    });
                }
            }
        }
        private static void ColumnDefsSpaceNotePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView gridView = source as GridView;
            ObservableCollection<CRevGridColumnVM> newValue = e.NewValue as ObservableCollection<CRevGridColumnVM>;

            // Removing index 3 while more than four columns exist keeps the first three and the
            // last one; e.g. [A,B,C,D,E,F,G] becomes [A,B,C,G].
            while (gridView.Columns.Count > 4)
                gridView.Columns.RemoveAt(3);

            // A missing collection or fewer than four definitions leave the columns as they are after the trim.
            if (newValue == null || newValue.Count < 4)
                return;

            // The first three definitions relabel columns 0 to 2; the Count - 1 bound reserves the
            // last definition for the trailing column, and a grid with fewer columns stops early.
            for (int i = 0; i < 3; i++)
            {
                if (i >= newValue.Count - 1 || i >= gridView.Columns.Count)
                    break;
                CRevGridColumnVM item = newValue[i];
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                // The header is the definition object itself, so header templates bind to a
                // CRevGridColumnVM.
                gridView.Columns[i].Header = item;
                gridView.Columns[i].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "black");
                gridView.Columns[i].HeaderContainerStyle = columnHeaderStyle;
            }

            // Middle definitions newValue[3] to newValue[Count - 2] are inserted just before the
            // last two columns, so the column holding newValue[2] stays second to last; with six
            // definitions d0 to d5 on [A,B,C,G] the result is [d0,d1,d3,d4,d2,d5].
            for (int i = 3; i < newValue.Count - 1; i++)
            {
                // Fewer than three columns would leave no index 2 to copy the header template
                // from.
                if (gridView.Columns.Count < 3)
                    break;

                CRevGridColumnVM item = newValue[i];
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                // Each inserted column copies the HeaderTemplate found at index 2, which after the
                // first insert is itself an inserted column carrying the original third column's
                // template.
                gridView.Columns.Insert(gridView.Columns.Count - 2, new GridViewColumn()
                {
                    Header = item,
                    CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "black"),
                    HeaderContainerStyle = columnHeaderStyle,
                    HeaderTemplate = gridView.Columns[2].HeaderTemplate
                });
            }
            // When the grid started with at least four columns, it now holds as many columns as
            // there are definitions, so the last definition's index is also the trailing column's
            // index; with six definitions both are 5.
            if (newValue.Count >= 4 && gridView.Columns.Count > 3)
            {
                int lastindex = newValue.Count - 1;
                CRevGridColumnVM item = newValue[lastindex];
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                gridView.Columns[lastindex].Header = item;
                gridView.Columns[lastindex].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "black");
                gridView.Columns[lastindex].HeaderContainerStyle = columnHeaderStyle;
            }
        }
        private static void ColumnDefsSpacePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView gridView = source as GridView;
            ObservableCollection<CRevGridColumnVM> newValue = e.NewValue as ObservableCollection<CRevGridColumnVM>;

            // Everything from index 3 on is removed, keeping the first three columns, before the
            // null check, so a null collection still trims the view.
            while (gridView.Columns.Count > 3)
                gridView.Columns.RemoveAt(3);

            if (newValue == null)
                return;

            // Up to three definitions relabel the kept columns; a shorter collection or grid stops
            // early.
            for (int i = 0; i < 3; i++)
            {
                if (i >= newValue.Count || i >= gridView.Columns.Count)
                    break;

                CRevGridColumnVM item = newValue[i];
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                gridView.Columns[i].Header = item;
                gridView.Columns[i].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "black");
                gridView.Columns[i].HeaderContainerStyle = columnHeaderStyle;
            }
            // Remaining definitions are appended after the kept columns, each copying column 2's
            // HeaderTemplate; e.g. five definitions give three relabelled and two appended
            // columns.
            for (int i = 3; i < (newValue.Count); i++)
            {
                // Without a column at index 2 there is no header template to copy.
                if (gridView.Columns.Count < 3)
                    break;

                CRevGridColumnVM item = newValue[i];
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                gridView.Columns.Add(new GridViewColumn()
                {
                    Header = item,
                    CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "black"),
                    HeaderContainerStyle = columnHeaderStyle,
                    HeaderTemplate = gridView.Columns[2].HeaderTemplate
                });
            }
        }

        private static void ColumnDefsErrorPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView gridView = source as GridView;
            ObservableCollection<CRevGridColumnVM> newValue = e.NewValue as ObservableCollection<CRevGridColumnVM>;

            // Unlike ColumnDefs, a null collection leaves the existing columns untouched.
            if (newValue == null)
                return;

            // Only as many columns as the smaller of the two counts are relabelled; e.g. five
            // definitions on a three-column view use the first three and ignore the rest.
            for (int i = 0; i < newValue.Count; i++)
            {
                if (i >= gridView.Columns.Count)
                    break;

                CRevGridColumnVM item = newValue[i];
                Style columnHeaderStyle = new Style(typeof(GridViewColumnHeader));
                columnHeaderStyle.Setters.Add(new Setter(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                gridView.Columns[i].Header = item;
                gridView.Columns[i].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(item.Source1, item.CellColor1, item.Source2, item.CellColor2, "black");
                gridView.Columns[i].HeaderContainerStyle = columnHeaderStyle;
            }
        }
    }
}
