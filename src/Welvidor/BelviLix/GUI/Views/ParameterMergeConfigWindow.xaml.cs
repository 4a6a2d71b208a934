/*
 * Code-behind for the parameter merge settings window, which only loads its XAML content.
 */
using System.Windows;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views;

public partial class ParameterMergeConfigWindow : WindowBase
{
    public ParameterMergeConfigWindow()
    {
        InitializeComponent();
    }
}
