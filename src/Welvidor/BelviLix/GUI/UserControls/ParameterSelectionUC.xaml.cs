/*
 * Parameter picker that can be paired with a second instance so the two filter texts mirror each
 * other. Setting LinkedSelectionControl adds two-way handlers on both paramFilterTextBox
 * instances. Each copy is applied only while this control's IsLinkingEnabled is true, so mirroring
 * can be switched on and off after pairing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.UserControls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for ParameterSelectionUC.xaml
  /// </summary>
  public partial class ParameterSelectionUC : UserControl {

    /// <summary>
    /// Defaults to null. Assigning a control here is what pairs the two filters, because the
    /// OnLinkedChanged callback does the wiring.
    /// </summary>
    public static readonly DependencyProperty LinkedSelectionControlProperty =
        DependencyProperty.Register(nameof(LinkedSelectionControl), typeof(ParameterSelectionUC), typeof(ParameterSelectionUC), new PropertyMetadata(null, OnLinkedChanged));

    /// <summary>
    /// Read on every filter change rather than once at link time. It defaults to false, so a newly
    /// linked pair copies nothing until this is set.
    /// </summary>
    public static readonly DependencyProperty IsLinkingEnabledProperty =
        DependencyProperty.Register(nameof(IsLinkingEnabled), typeof(bool), typeof(ParameterSelectionUC), new PropertyMetadata(false));

    public ParameterSelectionUC() {
      InitializeComponent();
    }

    public ParameterSelectionUC LinkedSelectionControl {
      get { return (ParameterSelectionUC)GetValue(LinkedSelectionControlProperty); }
      set { SetValue(LinkedSelectionControlProperty, value); }
    }

    public static readonly DependencyProperty EnableSourceSelectionProperty =
        DependencyProperty.Register(nameof(EnableSourceSelection), typeof(bool), typeof(ParameterSelectionUC), new PropertyMetadata(false));

    public bool EnableSourceSelection {
      get { return (bool)GetValue(EnableSourceSelectionProperty); }
      set { SetValue(EnableSourceSelectionProperty, value); }
    }

    public bool IsLinkingEnabled {
      get { return (bool)GetValue(IsLinkingEnabledProperty); }
      set { SetValue(IsLinkingEnabledProperty, value); }
    }

    private static void OnLinkedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      // Handlers are added only when the new value is a ParameterSelectionUC; setting the property
      // to null adds none.
      if (d is ParameterSelectionUC thisObj && e.NewValue is ParameterSelectionUC linked) {
        thisObj.paramFilterTextBox.FilterConditionChanged += (object s, EventArgs a) => {
          if (thisObj.IsLinkingEnabled) {
            linked.paramFilterTextBox.SetText(thisObj.paramFilterTextBox.FilterCondition);
          }
        };
        // The reverse direction also reads thisObj.IsLinkingEnabled, not the linked control's own
        // flag, so this one switch governs copying both ways.
        linked.paramFilterTextBox.FilterConditionChanged += (object s, EventArgs a) => {
          if (thisObj.IsLinkingEnabled) {
            thisObj.paramFilterTextBox.SetText(linked.paramFilterTextBox.FilterCondition);
          }
        };
      }
    }
  }
}
