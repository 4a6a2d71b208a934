using System.Windows;
using System.Windows.Controls;

using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for UpdateParametersWindow.xaml
    /// </summary>
    public partial class UpdateParametersWindow : WindowBase
    {
        /// <summary>
        /// Static, so the tab chosen when OK was last clicked is reopened the next time the window
        /// is shown in the same session.
        /// </summary>
        static private int selectedIndex = 0;
        /// <summary>
        /// Static as well: the window is centred only once per session, then keeps wherever WPF
        /// places it later.
        /// </summary>
        static private bool initPosition = true;

        #region Construnction

        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateParametersWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                // Queued to the dispatcher so the tab switch runs after the Loaded handler has
                // returned and the window has its size.
                Dispatcher.BeginInvoke(() =>
                {
                    //Note: we have to make sure the electrical tab is initially loaded otherwise it is not displayed correctly.
                    LoadTabLayout(tabElectrical);
                });

                // loads the selected tab if it is not the electrical tab
                if (tabControlSettings.Items.GetItemAt(selectedIndex) is TabItem selectedItem
                    && selectedItem.Name != tabElectrical.Name)
                {
                    // Queued after the electrical tab call, so it runs second and this tab ends up
                    // selected.
                    Dispatcher.BeginInvoke(() =>
                    {
                        LoadTabLayout(selectedItem);
                    });
                }
            };
        }

        #endregion

        protected override void OkClicked()
        {
            // Saved only on OK; a cancelled dialog leaves the tab chosen last time.
            selectedIndex = tabControlSettings.SelectedIndex;
            base.OkClicked();
        }

        private void LoadTabLayout(TabItem item)
        {
            if(item == null)
            {
                return;
            }
            // Selecting the tab and then forcing layout gives its content real sizes before
            // ActualWidth and ActualHeight are read.
            item.IsSelected = true;
            item.UpdateLayout();

            if (initPosition)
            {
                // center the window
                Left = (SystemParameters.WorkArea.Width - ActualWidth) / 2 + SystemParameters.WorkArea.Left;
                // Example: work area 1920 wide from 0 and window 800 wide gives Left = (1920 -
                // 800) / 2 + 0 = 560.
                Top = (SystemParameters.WorkArea.Height - ActualHeight) / 2 + SystemParameters.WorkArea.Top;

                initPosition = false;
            }
        }
    }
}
