/*
 * Tree view control that can switch its items to text wrapping through the WrappingItems
 * dependency property. Turning it on disables horizontal scrolling and swaps in the
 * TreeViewItemWrappingStyle resource.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

public partial class SimpleTreeViewUC : UserControl
{
	public bool WrappingItems
	{
		get { return (bool)GetValue(WrappingItemsProperty); }
		set { SetValue(WrappingItemsProperty, value); }
	}

	public static readonly DependencyProperty WrappingItemsProperty =
		DependencyProperty.Register(
			"WrappingItems",
			typeof(bool),
			typeof(SimpleTreeViewUC),
			new PropertyMetadata(false, OnWrappingItemsPropertyChanged));

	private static void OnWrappingItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		// Only a change to true acts. Setting it back to false leaves the wrapping style and
		// disabled scroll bar in place.
		if (e.NewValue.Equals(true))
		{
			var tree = (SimpleTreeViewUC)d;

			// From https://stackoverflow.com/questions/35528764/wrap-treeview-items-that-exceed-treeview-container-width
			ScrollViewer.SetHorizontalScrollBarVisibility(tree.TheTree, ScrollBarVisibility.Disabled);
			// The `as` cast yields null if the resource is missing or not a Style, which clears
			// the item container style.
			tree.TheTree.ItemContainerStyle = tree.Resources["TreeViewItemWrappingStyle"] as Style;
		}
	}

	public SimpleTreeViewUC()
	{
		InitializeComponent();
	}
}
