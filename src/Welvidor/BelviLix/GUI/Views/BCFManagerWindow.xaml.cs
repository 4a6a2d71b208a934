/*
 * Code-behind for a modeless window that turns list double-clicks and window activation into
 * command calls. It does not call view models directly. Instead it finds named buttons in its
 * visual tree and runs their bound commands, so each gesture triggers the same action as the
 * button. If a named button is not found, the event does nothing.
 */
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for BCFManagerWindow.xaml
    /// </summary>
    public partial class BCFManagerWindow : ModelessWindowBase
    {
        public BCFManagerWindow()
        {
            InitializeComponent();
        }
        private void OnListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks raised by a list item act; any other source is ignored.
            if (e.Source is ListBoxItem)
            {
                ListBoxItem item = e.Source as ListBoxItem;
                // A comment item is passed as the parameter to the edit-comment button's command,
                // and a topic item to the edit-topic button's command. Items of any other type are
                // ignored.
                if(item.DataContext is CRevBcfCommentItemVM)
                {
                    CRevBcfCommentItemVM commentItemVM = item.DataContext as CRevBcfCommentItemVM;
                    Button button = StaticDialogUtils.FindVisualChild<Button>( this, "EditCommentButton");
                    if (button != null)
                        button.Command.Execute(commentItemVM);
                }
                else if (item.DataContext is CRevBcfTopicItemVM)
                {
                    CRevBcfTopicItemVM topicItemVM = item.DataContext as CRevBcfTopicItemVM;
                    Button button = StaticDialogUtils.FindVisualChild<Button>(this, "EditTopicButton");
                    if (button != null)
                        button.Command.Execute(topicItemVM);
                }
            }
        }
        private void BCFManagerWindow_Activated(Object sender, EventArgs e)
        {
            // Every activation, including focus coming back from another window, reruns the
            // refresh command with a null parameter, but only once a DataContext has been set.
            if(this.DataContext != null)
            {
                Button button = StaticDialogUtils.FindVisualChild<Button>(this, "RefreshButton");
                if(button != null)
                    button.Command.Execute(null);
            }
        }
    }
}
