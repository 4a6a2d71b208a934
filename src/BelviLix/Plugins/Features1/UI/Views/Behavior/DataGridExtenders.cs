/*
 * Attached properties and helpers for WPF DataGrid: finding a cell, copying grid selection into
 * item view models, replacing built-in column sorting with a per-column comparer, and flagging an
 * observer view model when selection changes. Each feature is switched on by an attached property
 * whose change callback adds or removes a static event handler on the grid. Custom sorting needs
 * AllowCustomSort on the grid and CustomSorter on the column. The column's comparer is then
 * wrapped in DataGridSortComparer and installed on the grid's ListCollectionView.
 */
using BelviLix.Plugins.Features1.UI.Views.Behavior;
using NorroVan.Models;
using NorroVan.Utils;
using NorroVan.ViewModels;
using NorroVan.ViewModels.ViewManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
	public static class DataGridExtenders
	{
		public static readonly DependencyProperty MultiSelectionProperty =
			DependencyProperty.RegisterAttached("MultiSelection", typeof(bool), typeof(DataGridExtenders),
				new UIPropertyMetadata(false, RegisterMultiSelectionChanged));

		public static readonly DependencyProperty CustomSorterProperty =
			DependencyProperty.RegisterAttached("CustomSorter", typeof(IComparer), typeof(DataGridExtenders));

		public static readonly DependencyProperty SelectionObserverProperty =
			DependencyProperty.RegisterAttached("SelectionObserver",
				typeof(ISelectionObserverVM), typeof(DataGridExtenders), new PropertyMetadata(null, OnSelectionObserverChanged));

		public static readonly DependencyProperty AllowCustomSortProperty =
		DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool),
			typeof(DataGridExtenders), new UIPropertyMetadata(false, OnAllowCustomSortChanged));

		/// <summary>
		/// Returns null if the row is null or has no cells presenter yet. Otherwise it looks up the
		/// cell by column index, and if the cell is not generated it scrolls the row and column
		/// into view and tries once more, which can still give null. For that retry, columnIndex
		/// must be a valid index into grid.Columns.
		/// </summary>
		public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int columnIndex = 0)
		{
			if (row == null) { return null; }
			DataGridCellsPresenter presenter = StaticDialogUtils.FindVisualChild<DataGridCellsPresenter>(row);
			if (presenter == null) { return null; }

			// try to get the cell but it may possibly be virtualized
			DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
			if (cell != null)
				return cell;
			// now try to bring into view and retreive the cell
			grid.ScrollIntoView(row, grid.Columns[columnIndex]);
			cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
			return cell;
		}

		public static bool GetMultiSelection(DependencyObject obj)
		{
			return (bool)obj.GetValue(MultiSelectionProperty);
		}

		public static void SetMultiSelection(DependencyObject obj, bool value)
		{
			obj.SetValue(MultiSelectionProperty, value);
		}

		public static void RegisterMultiSelectionChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
		{
			var dataGrid = s as DataGrid;
			// Expects a DataGrid, since the null-forgiving dereferences below rely on the cast
			// succeeding.
			var isMultiSelection = (bool)e.NewValue;

			if (isMultiSelection)
				dataGrid!.SelectionChanged += OnMultiSelectionChanged;
			else
				dataGrid!.SelectionChanged -= OnMultiSelectionChanged;
		}

		public static void OnMultiSelectionChanged(object s, SelectionChangedEventArgs args)
		{
			//never hook this event to DataGrid.SelectedItems `

			if (args.OriginalSource != s)
			{
				return;
			}

			DataGrid grid = s as DataGrid;

			var isVirtualized = VirtualizingPanel.GetIsVirtualizing(grid);
			var allowMultiple = grid.SelectionMode != DataGridSelectionMode.Single;
			// Added and removed items are copied to IsSelected only when virtualization is on and
			// the selection mode is not Single, and items that are not IItemVM are skipped by
			// OfType.
			if (isVirtualized && allowMultiple)
			{
				//if selection is changed in DataGrid => items to be added
				foreach (IItemVM added in args.AddedItems.OfType<IItemVM>())
					added.IsSelected = true;

				//if selection is changed in DataGrid => items to be removed
				foreach (IItemVM removed in args.RemovedItems.OfType<IItemVM>())
					removed.IsSelected = false;
			}
		}

		#region Sorting

		public static IComparer GetCustomSorter(DataGridColumn column)
		{
			return (IComparer)column.GetValue(CustomSorterProperty);
		}

		public static void SetCustomSorter(DataGridColumn column, IComparer value)
		{
			column.SetValue(CustomSorterProperty, value);
		}

		public static bool GetAllowCustomSort(DataGrid grid)
		{
			return (bool)grid.GetValue(AllowCustomSortProperty);
		}

		public static void SetAllowCustomSort(DataGrid grid, bool value)
		{
			grid.SetValue(AllowCustomSortProperty, value);
		}

		public static bool ApplySort(DataGrid grid, DataGridColumn column)
		{
			var sorter = GetCustomSorter(column);

			if (sorter == null)
				return false;

			// The default view of ItemsSource must be a ListCollectionView, because only that type
			// has CustomSort, and assigning CustomSort re-sorts the view.
			var view = CollectionViewSource.GetDefaultView(grid.ItemsSource) as ListCollectionView;
			if (view == null)
				throw new InvalidOperationException("The ICollectionView associated with the DataGrid must be of type, ListCollectionView");

			// A null SortDirection becomes default, which is Ascending.
			view.CustomSort = new DataGridSortComparer(sorter, column.SortDirection ?? default, column.SortMemberPath);
			return true;
		}

		private static void OnAllowCustomSortChanged(DependencyObject s, DependencyPropertyChangedEventArgs args)
		{
			var dataGrid = (DataGrid)s;
			bool oldValue = (bool)args.OldValue;
			bool newValue = (bool)args.NewValue;
			// Handlers change only on real transitions, so this property gives each grid at most
			// one HandleCustomSorting subscription.
			if (oldValue == false && newValue == true)
			{
				dataGrid.Sorting += HandleCustomSorting;
			}
			else
				if (oldValue == true && newValue == false)
			{
				dataGrid.Sorting -= HandleCustomSorting;
			}
		}

		private static void HandleCustomSorting(object s, DataGridSortingEventArgs args)
		{
			var sorter = GetCustomSorter(args.Column);

			// A column without a CustomSorter falls through to the DataGrid's built-in sorting,
			// because Handled stays false.
			if (sorter == null)
				return;

			var dataGrid = (DataGrid)s;

			// The direction toggles before ApplySort reads it: null or Descending becomes
			// Ascending and Ascending becomes Descending, so the first click on a column sorts
			// ascending.
			args.Column.SortDirection = args.Column.SortDirection != ListSortDirection.Ascending
				? ListSortDirection.Ascending
				: ListSortDirection.Descending;

			// Marking the event handled stops the DataGrid from applying its own sort over the
			// custom one.
			if (ApplySort(dataGrid, args.Column))
				args.Handled = true;
		}

		#endregion Sorting

		#region ISelectionObserverVM

		public static ISelectionObserverVM GetSelectionObserver(DependencyObject obj)
		{
			return (ISelectionObserverVM)obj.GetValue(SelectionObserverProperty);
		}

		public static void SetSelectionObserver(DependencyObject obj, ISelectionObserverVM value)
		{
			obj.SetValue(SelectionObserverProperty, value);
		}

		private static void OnSelectionObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is DataGrid dataGrid))
			{
				return;
			}

			// Each non-null observer set adds another subscription. Setting null leaves the
			// earlier subscription in place, and it then finds no observer on the grid.
			if (e.NewValue is ISelectionObserverVM)
			{
				dataGrid!.SelectionChanged += HandleDataGridSelectionChanged;
			}
		}

		private static void HandleDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!(sender is DataGrid dataGrid))
			{
				return;
			}


			// The observer is read from the grid itself, so each grid flags its own.
			var observer = GetSelectionObserver(dataGrid);
			if (observer != null)
			{
				// The handler only ever sets the flag to true, and nothing here clears it.
				observer.SelectionHasChanged = true;
			}
		}

		#endregion ISelectionObserverVM
	}
}
