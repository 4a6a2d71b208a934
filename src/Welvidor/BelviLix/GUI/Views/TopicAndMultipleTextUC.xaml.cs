/*
 * Code-behind for a user control whose constructor only loads its XAML layout; it adds no logic of
 * its own.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for TopicAndMultipleTextUC.xaml
    /// </summary>
    public partial class TopicAndMultipleTextUC : UserControl
    {
        public TopicAndMultipleTextUC()
        {
            InitializeComponent();
        }
    }
}
