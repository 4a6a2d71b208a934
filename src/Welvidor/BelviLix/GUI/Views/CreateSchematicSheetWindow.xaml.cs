/*
 * Window class whose only code is a constructor that builds its XAML-declared content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using PmResources;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class CreateSchematicSheetWindow : WindowBase
    {
        public CreateSchematicSheetWindow()
        {
            InitializeComponent();
        }
    }
}
