using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NorroVan.ViewModels.ViewManager;

namespace BelviLix.Plugins.Features1.UI.Views
{
    /// <summary>
    /// The project wizard window: a tab per wizard view model. It holds the grid resources that
    /// the linked-instance view models look up, so it is their main window.
    /// </summary>
    public partial class WinMain : Window
    {
        public WinMain()
        {
            InitializeComponent();
            LinkInstanceStaticData.MainWindow = this;
        }

        /// <summary>
        /// A view manager grid shows a column per parameter picked in the Add Parameter dialog,
        /// rebuilt whenever its tab's columns or grid change.
        /// </summary>
        private void ParameterGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = (DataGrid)sender;
            if (!(grid.DataContext is ViewManagerBaseVm vm))
            {
                return;
            }
            void ShowParameterColumns(object s, PropertyChangedEventArgs args)
            {
                foreach (var column in grid.Columns.Where(t => t.SortMemberPath.StartsWith("Parameters[")).ToList())
                {
                    grid.Columns.Remove(column);
                }
                foreach (var info in vm.DataGridBaseVm.ColumnInfos.Where(t => t.IsCanEdit && t.IsVisible).OrderBy(t => t.Index))
                {
                    grid.Columns.Add(new DataGridTextColumn { Header = info.Name, Binding = new Binding($"Parameters[{info.Id}].Data") });
                }
            }
            vm.DataGridBaseVm.PropertyChanged += ShowParameterColumns;
            vm.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == nameof(ViewManagerBaseVm.DataGridBaseVm))
                {
                    vm.DataGridBaseVm.PropertyChanged += ShowParameterColumns;
                    ShowParameterColumns(s, args);
                }
            };
            ShowParameterColumns(vm, null);
        }
    }
}
