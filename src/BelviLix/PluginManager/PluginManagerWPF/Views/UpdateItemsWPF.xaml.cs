/*
 * Code-behind for the plugin update window: it creates the UpdateItemsVM with the given plugin
 * loader, gives it new settings storage, computes news URIs and binds it as the data context.
 * Column header clicks replace the grid's built-in sort with a PackageSorter on the bound plugin
 * collection. On the first content render the view model checks for updates, and a negative result
 * closes the window. Hyperlink handlers open targets externally, and download buttons hand their
 * row's model to the view model.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BelviLix.PluginManager.PluginManagerLib;

namespace BelviLix.PluginManager.PluginManagerWPF.Views;
public partial class UpdateItemsWPF
{
    #region Private Members

    private ViewModels.UpdateItemsVM updateItemsVM;
    private bool updatesCheckedAfterContentRendered;

    #endregion Private Members

    #region Constructors

    public UpdateItemsWPF() : this(null)
    {
        
    }

    public UpdateItemsWPF(PluginLoader pluginLoader)
    {
        InitializeComponent();

        updateItemsVM = new ViewModels.UpdateItemsVM(this, pluginLoader);

        // Storage must exist before SetUrisForNews and before a ChangeSettingsVM is built, since
        // both read it from this view model.
        updateItemsVM.SettingsStorage = new Models.SettingsStorage();
        updateItemsVM.SetUrisForNews();

        DataContext = updateItemsVM;

        updatesCheckedAfterContentRendered = false;

        Assembly asm = Assembly.GetExecutingAssembly();
        var versionInfo = FileVersionInfo.GetVersionInfo(asm.Location);

        pluginGrid.Sorting += (sender, e) =>
        {
            // Columns with an empty SortMemberPath fall through to the grid's default sorting.
            if (e.Column.SortMemberPath != "")
            {
                // The second argument is true exactly when the header next shows Ascending: a null
                // or Descending direction passes true and flips to Ascending, Ascending passes
                // false and flips to Descending.
                ICollectionView dataView = CollectionViewSource.GetDefaultView(updateItemsVM.Plugins);
                (dataView as ListCollectionView).CustomSort = new Utils.PackageSorter(e.Column.SortMemberPath, (e.Column.SortDirection != ListSortDirection.Ascending));

                e.Column.SortDirection = (e.Column.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;

                // Marking the event handled stops the DataGrid from applying its own sort over the
                // CustomSort.
                e.Handled = true;
            }
        };
    }

    #endregion Constructors

    #region Event Handlers

    private void HyperlinkHelp_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
    {
        try
        {
            if (e.Uri != null && e.Uri.AbsoluteUri.Length > 0)
            {
                // Links containing ".ashx?" are navigated in a WebBrowser control created here and
                // not placed in any window; all others open with the shell's default handler.
                if (e.Uri.AbsoluteUri.Contains(".ashx?"))
                {
                    WebBrowser webBrowser1 = new();
                    webBrowser1.Navigate(e.Uri.AbsoluteUri);
                    e.Handled = true;
                }
                else
                {
                    var sInfo = new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true };
                    Process.Start(sInfo);
                    e.Handled = true;
                }
            }
        }
        catch (Exception)
        {
            // Any failure opening either kind of link shows the localized GuideNotAvailable
            // message.
            System.Windows.MessageBox.Show(Utils.LocalString.Get("GuideNotAvailable"));
        }
    }

    private void HyperlinkHelp_RequestNavigate_ReleaseNotes(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
    {
        try
        {
            if (e.Uri != null && e.Uri.AbsoluteUri.Length > 0)
            {
                // The URI is quoted so explorer.exe receives it as one argument.
                Process.Start("explorer.exe", "\"" + e.Uri.AbsoluteUri + "\"");
                e.Handled = true;
            }
        }
        catch (Exception)
        {
            System.Windows.MessageBox.Show("Release notes not available for selected plugin.", "Release Notes", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Close();
    }

    private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
    {
        try
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri)
            {
                UseShellExecute = true
            });
        }
        catch (Exception)
        {
            
        }
        
        // Set even when the launch failed, so the hyperlink never tries to navigate on its own.
        e.Handled = true;
    }

    private void Window_ContentRendered(object sender, EventArgs e)
    {
        // The flag limits the update check to the first ContentRendered event.
        if (updatesCheckedAfterContentRendered == false)
        {
            if (updateItemsVM.CheckUpdates() < 0)
            {
                Close();
            }
            updatesCheckedAfterContentRendered = true;
            // Clears any row selection made while the grid was filled.
            pluginGrid.SelectedIndex = -1;
        }
    }

    private void PluginDownloadButton_Click(object sender, RoutedEventArgs e)
    {
        // The button's DataContext is its grid row's item; a non-button sender or another item
        // type yields null here.
        var obj = (sender as System.Windows.Controls.Button).DataContext as Models.PluginLocalizDisplayModel;
        updateItemsVM.DownloadPlugin(obj);
    }

    #endregion Event Handlers
}
