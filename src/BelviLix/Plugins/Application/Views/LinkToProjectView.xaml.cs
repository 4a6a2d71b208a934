/*
 * A window for signing in to the selection tool service and linking the current CAD project to a
 * selection tool project. On opening it logs in with the view model's credentials and sets the
 * login and logout buttons. When logged in and a link with a non-empty ProjectId exists, it
 * fetches that project's name. Create stores a new project's ids in the shared ProjectLinkInfo and
 * writes the link, delete clears ProjectId and writes it again, and logout clears the stored
 * registry values and the view model credentials.
 */
using System;
using Microsoft.Win32;
using BelviLix.Plugins.Application.Ventilation;
using BelviLix.Plugins.Application.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Diagnostics = System.Diagnostics;
using BelviLix.Plugins.Models;

namespace BelviLix.Plugins.Application.Views
{
    /// <summary>
    /// Interaction logic for LinkToProjectView.xaml
    /// </summary>
    public partial class LinkToProjectView : Window
    {
        private readonly LinkToProjectViewModel viewModel;
        private readonly VentilationApplication ventilationApplication;
        private readonly VentilationConnectionModule ventilationConnectionModule;


        public LinkToProjectView(LinkToProjectViewModel viewModel, VentilationApplication ventApplication, VentilationConnectionModule ventConnectionModule)
        {
            InitializeComponent();
            DataContext = viewModel;
            this.viewModel = viewModel;
            this.ventilationApplication = ventApplication;
            this.ventilationConnectionModule = ventConnectionModule;

            // WPF's PasswordBox.Password is not a dependency property, so the stored value is
            // copied in code after InitializeComponent has built the box.
            txtPassword.Password = viewModel.SecurePassword;

            var logged = this.ventilationConnectionModule.Login(this.viewModel.Username, this.viewModel.SecurePassword);
            // The logout button is enabled exactly when the login button is not.
            btnLogin.IsEnabled = !logged;
            btnLogout.IsEnabled = !btnLogin.IsEnabled;

            if (logged)
            {
                // Selection tool project link
                if (this.ventilationApplication.GetSelectionToolCADProjectLink(CustomerData.CustomerSpecificData.ProjectLinkInfo)
                    && CustomerData.CustomerSpecificData.ProjectLinkInfo.ProjectId != string.Empty)
                {
                    btnDelete.IsEnabled = true;

                    // Read project name from calc tool
                    this.viewModel.ProjectName = this.ventilationConnectionModule.GetSelectionToolProjectName(
                        CustomerData.CustomerSpecificData.Username, CustomerData.CustomerSpecificData.Password,
                        CustomerData.CustomerSpecificData.ProjectLinkInfo.ProjectId);
                    // The project field becomes read-only only when the service returned a name.
                    if (this.viewModel.ProjectName != null)
                        txtProject.IsReadOnly = true;
                }
            }

        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {

            // UseShellExecute makes the shell open the URL with its default handler; setting
            // Handled stops any further navigation handling.
            Diagnostics.Process.Start(new Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnCreateAndLinkToProjectClick(object sender, RoutedEventArgs e)
        {
            if (txtProject.Text != string.Empty)
            {
                // The new GUID is sent with the creation request and also stored as
                // ProjectExternalId, so both sides hold the same external id.
                var calcprojectid = Guid.NewGuid().ToString();
                var projectId = this.ventilationConnectionModule.CreateSelectionToolProject(viewModel.ProjectName, viewModel.Username, viewModel.SecurePassword, calcprojectid);
                try
                {
                    // A null id ends the handler without any message; the try block covers only
                    // the steps that store and write the link.
                    if (projectId == null)
                        return;

                    CustomerData.CustomerSpecificData.ProjectLinkInfo.ProjectId = projectId;
                    CustomerData.CustomerSpecificData.ProjectLinkInfo.ProjectExternalId = calcprojectid;
                    this.ventilationApplication.LinkSelectionToolProjectToCADProject(CustomerData.CustomerSpecificData.ProjectLinkInfo);
                    MessageBox.Show("Project created successfully.", CustomerData.CustomerSpecificData.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);

                    btnDelete.IsEnabled = true;
                    txtProject.IsReadOnly = true;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("Error when creating the project: "+ exception, CustomerData.CustomerSpecificData.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else
            {
                MessageBox.Show("Please give the name of the project.", CustomerData.CustomerSpecificData.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void BtnDeleteClick(object sender, RoutedEventArgs e)
        {
            string projectId = string.Empty;
            // An empty ProjectId is what the constructor treats as no link, so reopening the
            // window shows none; ProjectExternalId is left unchanged.
            CustomerData.CustomerSpecificData.ProjectLinkInfo.ProjectId = projectId;
            this.ventilationApplication.LinkSelectionToolProjectToCADProject(CustomerData.CustomerSpecificData.ProjectLinkInfo);
            MessageBox.Show("Project link deleted successfully.", CustomerData.CustomerSpecificData.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);

            btnDelete.IsEnabled = false;
            txtProject.Text = string.Empty;
            txtProject.IsReadOnly = false;
            this.viewModel.ProjectName = string.Empty;
        }

        private void BtnLoginClick(object sender, RoutedEventArgs e)
        {
            // Login uses the current view model credentials and writes nothing to the registry.
            var logged = this.ventilationConnectionModule.Login(this.viewModel.Username, this.viewModel.SecurePassword);

            MessageBox.Show(logged ? "Login successful" : "Invalid username or password",
                CustomerData.CustomerSpecificData.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            btnLogin.IsEnabled = !logged;
            btnLogout.IsEnabled = logged;
        }

        private void BtnLogoutClick(object sender, RoutedEventArgs e)
        {
            // Logout makes no call to the connection module; it only blanks the stored registry
            // values, the fields and the view model credentials.
            WinRegistryReader.WriteToRegistry("HKEY_CURRENT_USER\\SOFTWARE\\Privoza\\BelviLix Plugin", "Username", string.Empty);
            WinRegistryReader.WriteToRegistry("HKEY_CURRENT_USER\\SOFTWARE\\Privoza\\BelviLix Plugin", "Password", string.Empty);
            txtUserName.Text = string.Empty;
            txtPassword.Password = string.Empty;
            viewModel.Username = string.Empty;
            viewModel.SecurePassword = string.Empty;

            MessageBox.Show("Successfully logged out", CustomerData.CustomerSpecificData.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            btnLogin.IsEnabled = true;
            btnLogout.IsEnabled = false;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
                ((dynamic)this.DataContext).SecurePassword = ((PasswordBox)sender).Password;
        }
    }
}
