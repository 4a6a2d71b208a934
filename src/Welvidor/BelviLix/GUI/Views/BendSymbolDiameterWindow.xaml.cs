/*
 * Code-behind for a window whose data grid asks the window itself which cell template to use,
 * through IDataGridTemplateProvider. SelectTemplate picks a template by item role and column, and
 * it looks the template up by key in the window's own Resources, which are loaded from the XAML by
 * InitializeComponent.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for BendSymbolDiameterWindow.xaml
    /// </summary>
    public partial class BendSymbolDiameterWindow : WindowBase, IDataGridTemplateProvider
    {
        public BendSymbolDiameterWindow() : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns null for any item that is not a SimpleItemVM, and for any role and column pair
        /// not matched below. A resource that is not a DataTemplate also yields null through the as
        /// cast.
        /// </summary>
        public DataTemplate SelectTemplate(object item, DataGridColumnTemplateType type)
        {
            SimpleItemVM vm = item as SimpleItemVM;
            if (vm == null)
                return null;
            // Columns 2 and 3 get the combo-box template only when the item is both FIXED and
            // editable. For example, a FIXED item with IsEditable false falls through to the final
            // null.
            if (type == DataGridColumnTemplateType.Column_2 || type == DataGridColumnTemplateType.Column_3)
            {
                if (vm.Role == SimpleItemRole.FIXED && vm.IsEditable)
                {
                    DataTemplate template = this.Resources["cellTemplateComboBox_1"] as DataTemplate;
                    return template;
                }
            }
            // Column 1 chooses between two text-block templates by role: FIXED gets template 1,
            // BOLD gets template 2, and any other role gets null.
            if (type == DataGridColumnTemplateType.Column_1)
            {
                if (vm.Role == SimpleItemRole.FIXED)
                {
                    DataTemplate template = this.Resources["cellTemplateTextBlock_1"] as DataTemplate;
                    return template;
                }
                else if (vm.Role == SimpleItemRole.BOLD)
                {
                    DataTemplate template = this.Resources["cellTemplateTextBlock_2"] as DataTemplate;
                    return template;
                }
            }
            return null;
        }
        #region event handlers

        #endregion

        #region Internal methods

        #endregion

        #region private methods

        #endregion
    }
}
