/*
 * Code-behind for a WindowBase-derived window whose only behaviour here is building its
 * markup-defined content in the constructor.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for CurveDrawingWindow.xaml
    /// </summary>
    public partial class CurveDrawingWindow : WindowBase
    {

        public CurveDrawingWindow()
        {
            InitializeComponent();
        }




    }
}
