using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace BelviLix.Plugins.Clash.UI.Views;
/// <summary>
/// Interaction logic for ClearanceReportControl.xaml
/// </summary>
public partial class ClearanceReportControl : UserControl
{
	public bool NeedToHidePaneAfterReturn = false;
	public UIControlledApplication RvtApplication;
    public ClearanceReportControl()
    {
        InitializeComponent();
        NeedToHidePaneAfterReturn = false;
    }

    /// <summary>
    /// Expander Expanded - show the row details
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void Expander_Expanded(object sender, RoutedEventArgs e)
	{
		// The Expander lives inside a cell template, so walk up the visual tree to the row that
		// owns it. Details visibility is set per row, not per cell.
		var row = FindVisualParent<DataGridRow>(sender as Expander);
		row.DetailsVisibility = Visibility.Visible;
	}


	/// <summary>
	/// Expander Collapsed - hide the row details
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public void Expander_Collapsed(object sender, RoutedEventArgs e)
	{
		var row = FindVisualParent<DataGridRow>(sender as Expander);
		row.DetailsVisibility = Visibility.Collapsed;
	}


	
	/// <summary>
	/// Finds and returns a element of type T from the Visual Tree
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="child"></param>
	/// <returns></returns>
	public T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
	{
		// The child itself is never tested. The nearest ancestor of type T wins, and null comes
		// back once the root is passed.
		var parent = VisualTreeHelper.GetParent(child);
		if (parent is null)
		{
			return null;
		}

		var parentObject = parent as T;
		if (parentObject is not null)
		{
			return parentObject;
		}
		else
		{
			return FindVisualParent<T>(parent);
		}
    }

    /// <summary>
    /// Finds and returns a element with name and type T from the Visual Tree
    /// </summary>
    /// <typeparam name="T" name="name">name of the element to return</typeparam>
    /// <param name="parent"></param>
    /// <returns></returns>
    public T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
    {
        // A null parent gives null.
        if (parent != null)
        {
            // Depth-first, in child order, and the first element whose Name matches ends the
            // search. If that element is not a T, the result is null.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                if (controlName == name)
                {
                    return child as T;
                }
                else
                {
                    T result = FindVisualChildByName<T>(child, name);
                    if (result != null)
                        return result;
                }
            }
        }
        return null;
    }
}
