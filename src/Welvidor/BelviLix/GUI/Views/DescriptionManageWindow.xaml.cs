/*
 * Window derived from CRevFilterableWindow whose code-behind only builds its XAML-defined content
 * in the constructor.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.UserControls;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class DescriptionManageWindow : CRevFilterableWindow
    {
        public DescriptionManageWindow()
        {
            InitializeComponent();
        }
    }
}
