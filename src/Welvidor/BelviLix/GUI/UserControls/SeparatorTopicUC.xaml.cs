/*
 * Separator control that shows its Topic string in the TextTopic element, copying each new value
 * of the dependency property there through a change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  public partial class SeparatorTopicUC
  {
    public static readonly DependencyProperty TopicProperty = DependencyProperty.Register("Topic",
                                                                           typeof(string),
                                                                           typeof(SeparatorTopicUC),
                                                                           new PropertyMetadata(string.Empty, OnTopicChanged));

    public SeparatorTopicUC()
    {
      InitializeComponent();
    }

    public string Topic { get => (string)GetValue(TopicProperty); set => SetValue(TopicProperty, value); }

    private static void OnTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not SeparatorTopicUC us) return;

      // A null Topic shows as empty text, and because the default is the empty string, TextTopic
      // stays untouched until Topic first changes.
      us.TextTopic.Text = e.NewValue?.ToString() ?? string.Empty;
    }
  }
}
