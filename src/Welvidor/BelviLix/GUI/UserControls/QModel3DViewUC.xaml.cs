/*
 * Embeds a Windows Forms control in this WPF view. Assigning View3DControl, in code or by binding,
 * places that control as the Child of the Host3D element through the property-changed callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for Qmodel3DViewUC.xaml
  /// </summary>
  public partial class Qmodel3DViewUC : UserControl {
    /// <summary>
    /// The registered name "View3DControl" matches the CLR property below, which lets XAML bindings
    /// find it even though the field is named View3DProperty.
    /// </summary>
    public static readonly DependencyProperty View3DProperty = DependencyProperty.Register("View3DControl", typeof(System.Windows.Forms.UserControl), typeof(Qmodel3DViewUC), new PropertyMetadata(null, View3DControlPropertyChanged));

    public System.Windows.Forms.UserControl View3DControl {
      get { return (System.Windows.Forms.UserControl)GetValue(View3DProperty); }
      set { SetValue(View3DProperty, value); }
    }

    static void View3DControlPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e) {
      if ((source as Qmodel3DViewUC) is Qmodel3DViewUC thisObj) {
        // Setting the property to null assigns null here, which removes the previously hosted
        // control from Host3D.
        thisObj.Host3D.Child = (e.NewValue as System.Windows.Forms.UserControl);
      }
    }

    public Qmodel3DViewUC() {
      InitializeComponent();
    }
  }
}
