using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for MergeParameterOptionsWindow.xaml
  /// </summary>
  public partial class MergeParameterOptionsWindow : WindowBase
  {
    /// <summary>
    /// Window for choosing options when merging parameters.
    /// </summary>
    public MergeParameterOptionsWindow()
    {
      InitializeComponent();
    }
  }
}
