using System.Collections;
using System.Linq;

namespace BelviLix.Plugins.Features1.UI.Views
{
    /// <summary>
    /// DataGrid whose SelectedItems can be bound, since the built-in SelectedItems property is
    /// read-only.
    /// </summary>
    public class CustomDataGrid : System.Windows.Controls.DataGrid
    {
        public CustomDataGrid()
            : base()
        {
            this.SelectionChanged += CustomDataGrid_SelectionChanged;
        }

        /// <summary>
        /// Pushes the live SelectedItems collection into the bindable property on every selection
        /// change, so the bound list follows the grid.
        /// </summary>
        private void CustomDataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.SelectedItemsList = this.SelectedItems;
        }

        // This dependency property holds the value for the selected items list you will bind to from the ViewModel.
        public static readonly System.Windows.DependencyProperty SelectedItemsListProperty =
            System.Windows.DependencyProperty.Register("SelectedItemsList", typeof(IList),
                typeof(CustomDataGrid), new System.Windows.PropertyMetadata(null));

        // Getter and setter for the dependency property above.
        public IList SelectedItemsList
        {
            get { return (IList)GetValue(SelectedItemsListProperty); }
            set { SetValue(SelectedItemsListProperty, value); }
        }
    }
}
