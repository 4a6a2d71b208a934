/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for ParameterMergeConfigImportUC.xaml
  /// </summary>
  public partial class ParameterMergeConfigImportUC : UserControl {

    public ParameterMergeConfigImportUC() {
      InitializeComponent();
    }
  }
}
