/*
 * Holds a window whose constructor only builds its markup-defined content; it adds no further
 * behaviour of its own to WindowBase here.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ExcelImportWindow.xaml
    /// </summary>
    public partial class ExcelImportWindow : WindowBase
    {

        public ExcelImportWindow()
        {
            this.InitializeComponent();
        }

    }
}
