using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for PinUC.xaml
  /// </summary>
  public partial class PinUC : UserControl {
    public PinUC() {
      InitializeComponent();
    }

    /// <summary>
    /// Defaults to false. It is a dependency property so it can be bound, styled or animated.
    /// </summary>
    public bool IsPinned {
      get { return (bool)GetValue(IsPinnedProperty); }
      set { SetValue(IsPinnedProperty, value); }
    }

    // Using a DependencyProperty as the backing store for IsPinned.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty IsPinnedProperty =
        DependencyProperty.Register("IsPinned", typeof(bool), typeof(PinUC), new PropertyMetadata(false, OnPinnedChanged));

    private static void OnPinnedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {

    }
  }
}
