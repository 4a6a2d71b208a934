using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Controls.Ribbon.Primitives;
using System.Windows.Data;
using System.Windows.Threading;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ProductSelectionWindow.xaml
    /// </summary>
    public partial class ProductSelectionWindow : WindowBase
    {
        #region Constructors

        public ProductSelectionWindow() : base()
        {
            InitializeComponent();
        }

        public ProductSelectionWindow(UserControl propertiesUc) : this()
        {
            this.SetPropertiesControl(propertiesUc);
            // The ribbon template parts exist only after loading, so the title pane is hidden
            // then.
            this.Loaded += (object o, RoutedEventArgs ea) =>
            {
                this.HideTittlePane();
            };
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Set preview control to grid right side
        /// </summary>
        /// <param name="previewControl"></param>
        private void SetPropertiesControl(UserControl previewControl)
        {
            productPropertiesControl.Content = previewControl;
        }

        #endregion

        #region UI events

        /// <summary>
        /// About to set new product to grid product name column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Collapsing the name column and forcing layout discards the width measured for the
            // previous items; setting star width afterwards lets it re-fit, also when a wider item
            // is filtered out.
            dataGridProducts.Columns[1].Width = 0;
            dataGridProducts.UpdateLayout();
            // Dynamic width not working in some product build? and width not updates if wider item gets filtered out.
            // Product name width is resetted and set dynamically when product list does have changes
            dataGridProducts.Columns[1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        /// <summary>
        /// Ribbon have title pane separated under middle of ribbon.
        /// 
        /// Disables title panel and it visual parent.
        /// 
        /// Title panel does not get filled wider. If wider than ribbon tabs, part 
        /// of it user can not interact with.
        /// </summary>
        private void HideTittlePane()
        {
            // Looks up the ribbon template part by name; if the template has no such panel nothing
            // is hidden.
            if (this.RibbonMain.Template.FindName("PART_TitlePanel", this.RibbonMain) is RibbonTitlePanel element)
            {
                if (Welvidor.WPFAPI.Utils.StaticDialogUtils.FindVisualParent<DockPanel>(element) is DockPanel parent)
                {
                    // Collapses the parent DockPanel rather than the panel itself so its space is
                    // removed too.
                    parent.Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion
    }
}
