/*
 * Code-behind for a user control whose constructor only loads its XAML layout, adding no logic.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for TopicAndTextUC.xaml
    /// </summary>
    public partial class TopicAndTextUC : UserControl
    {
        public TopicAndTextUC()
        {
            InitializeComponent();
        }
    }
}
