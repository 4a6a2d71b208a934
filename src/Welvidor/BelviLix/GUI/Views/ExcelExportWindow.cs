using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ExcelExportWindow.xaml
    /// </summary>
    public partial class ExcelExportWindow : WindowBase
    {
        public ExcelExportWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Refreshes the selection lists when the window is not minimized.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStateChanged(System.EventArgs e)
        {
            // The base handler runs first, before the lists are refreshed.
            base.OnStateChanged(e);
            if (this.WindowState != WindowState.Minimized)
            {
                this.CategoryAllList.RefreshLayout(true);
                this.CategorySelList.RefreshLayout(true);
                this.ParamAllList.RefreshLayout(true);
                this.ParamSelList.RefreshLayout(true);
            }

        }
    }
}
