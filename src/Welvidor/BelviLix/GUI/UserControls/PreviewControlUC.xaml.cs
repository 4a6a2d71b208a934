/*
 * Hosts an interchangeable preview: PreviewControl reads and writes the Content of the
 * contentCtrlPreview element.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for PreviewControlUC.xaml
  /// </summary>
  public partial class PreviewControlUC : UserControl {

    public UserControl PreviewControl {
      // Content that is not a UserControl reads back as null.
      get { return contentCtrlPreview.Content as UserControl; }
      set { contentCtrlPreview.Content = value; }
    }

    public PreviewControlUC() {
      InitializeComponent();
    }
  }
}
