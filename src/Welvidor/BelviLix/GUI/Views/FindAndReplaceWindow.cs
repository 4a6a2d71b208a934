/*
 * Gives code-behind for a find-and-replace window, two plain windows and a base class for windows
 * with filter text boxes. The find-and-replace window can show a supplied preview control, and it
 * keeps a visible tab selected in its target tab control as tabs appear and disappear. The filter
 * base class takes the first text a filter box reports as its placeholder. It swaps between active
 * and inactive styles from the window's resources, clears the placeholder on focus and restores it
 * when the box is left empty.
 */
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for FindAndReplaceWindow.xaml
    /// </summary>
    public partial class FindAndReplaceWindow : WindowBase
    {
        #region ctr

        public FindAndReplaceWindow() : base()
        {
            InitializeComponent();
        }

        public FindAndReplaceWindow(UserControl previewControl) : this()
        {
            // Runs after the chained constructor has built the markup, so the preview area already
            // exists.
            SetPreviewControl(previewControl);
        }

        #endregion

        #region private methods

        void SetPreviewControl(UserControl previewControl)
        {
            contentCtrlPreview.Content = previewControl;
        }

        void OnTargetTabItemIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TabItem itemBeingTransformed = sender as TabItem;
            if (itemBeingTransformed == null)
                return;

            // Checks the Visibility property of each source item, not IsVisible; with three tabs
            // of which two are collapsed, a tab just shown counts as 1 and gets selected.
            int viewableItemsCount = (from TabItem item in ((CollectionView)targetTabControl.Items).SourceCollection
                                      where item.Visibility == Visibility.Visible
                                      select item).Count();


            if ((bool)e.NewValue == true)
            {
                if (viewableItemsCount == 1)
                {
                    itemBeingTransformed.IsSelected = true;
                }
            }
            else
            {
                if (itemBeingTransformed.IsSelected)
                {
                    foreach (TabItem item in targetTabControl.Items)
                    {
                        if (item.IsVisible)
                        {
                            // The hidden item is skipped because its IsVisible is already false,
                            // so selection moves to the first visible tab; with no visible tab the
                            // selection stays unchanged.
                            itemBeingTransformed.IsSelected = false;
                            item.IsSelected = true;
                            break;
                        }
                    }
                }
            }

        }

        #endregion
    }


    /// <summary> 
    /// Interaction logic for SynchParametersReportWindow.xaml
    /// </summary>
    public partial class SynchParametersReportWindow : ModelessWindowBase
    {

        public SynchParametersReportWindow()
        {
            InitializeComponent();
        }


    }

    /// <summary> 
/// Interaction logic for ThreeDSectionBoxWindow.xaml 
/// </summary>
    public partial class ThreeDSectionBoxWindow : WindowBase
    {

        public ThreeDSectionBoxWindow()
        {
            InitializeComponent();
        }

    }

/// <summary> 
/// Base class for window object that contain filter box's.
/// </summary>
public class CRevFilterableWindow : WindowBase
{

    // Default searchtext
    private string defaultSrchText = null;

        // Methods
    protected void OnFilterTextBoxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        TextBox tbSender = sender as TextBox;

        // One field serves every filter box, so the first text any box reports becomes the
        // placeholder for all of them.
        if( defaultSrchText == null)
        {
            defaultSrchText = tbSender.Text;
        }

        // If text box doesn't contain default text
        if (tbSender.Text != defaultSrchText)
        {
            tbSender.Style = this.Resources["activeSearchBox"] as Style;
        }
        else
        {
            tbSender.Style = this.Resources["inactiveSearchBox"] as Style;
        }

    }

    protected void OnFilterTextBoxLostFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        TextBox tbSender = sender as TextBox;
        // Refilling the box raises a text change, which restores the inactive style.
        if (tbSender.Text.Length == 0)
            tbSender.Text = defaultSrchText;
    }

    protected void OnFilterTextBoxGotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        TextBox tbSender = sender as TextBox;
        // The resulting empty text differs from the placeholder, so the active style applies.
        if (tbSender.Text == defaultSrchText)
            tbSender.Text = string.Empty;
    }
}
}
