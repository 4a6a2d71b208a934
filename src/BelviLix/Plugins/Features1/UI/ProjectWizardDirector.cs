/*
 * Builds and shows a single modeless wizard window inside the Revit process. On the first Execute
 * it scans this assembly for subclasses of ProjectWizardBaseVm that carry
 * ProjectWizardVmAttribute. For each one it creates a page view model, localizes its tab name,
 * gives it the document and event helper, and runs InitData. The pages are sorted by Order and set
 * as the window's DataContext. The window lives in a static field, so all director instances share
 * it. Closing the window clears the field, which makes the next Execute rebuild every page from
 * scratch.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Views;
using NorroVan;
using NorroVan.Utils;
using NorroVan.ViewModels;
using Autodesk.Revit.UI;

namespace BelviLix.Plugins.Features1.UI
{
    public class ProjectWizardDirector
    {
        #region Members
        private UIDocument m_UIDoc;
        /// <summary>
        /// Static, so only one wizard window exists across director instances; null means the next
        /// Execute must build it again.
        /// </summary>
        private static WinMain m_MainWindow = null;

        #endregion Members

        #region Constructors
        public ProjectWizardDirector(UIDocument uiDoc)
        {
            m_UIDoc = uiDoc;
        }
        #endregion Constructors

        public static System.Action<string> ChangedDatabase { get; set; }

        #region Methods
        public void Execute(ExternalEventHelper externalEventHelper)
        {
            if (m_MainWindow == null)
            {
                // The culture is set before any view model is created, so the resource lookups
                // below, including the tab names, resolve in Revit's UI culture.
                NorroVan.ViewModels.ViewManager.StaticData.RevitCulture = Thread.CurrentThread.CurrentUICulture;
                NorroVanRes.Culture = Thread.CurrentThread.CurrentUICulture;
                ProjectWizardVm mainVm = new ProjectWizardVm();
                var assembly = GetType().Assembly;
                var Vms = assembly
                            .GetTypes()
                            .Where(t => t.IsSubclassOf(typeof(ProjectWizardBaseVm)));
                foreach (var vm in Vms)
                {
                    var exInfo = vm.GetCustomAttribute<ProjectWizardVmAttribute>();
                    if (exInfo != null)
                    {
                        // The attribute's Name is replaced with the resource string whose key is
                        // "ProjectWizardTab_" plus that name, e.g. Name "General" looks up
                        // "ProjectWizardTab_General".
                        exInfo.Name = NorroVanRes.ResourceManager.GetString("ProjectWizardTab_" + exInfo.Name);
                        var w = vm.Assembly.CreateInstance(vm.FullName) as ProjectWizardBaseVm;
                        w.UIDoc = m_UIDoc;
                        w.IsApplyButtonVisibile = (exInfo.IsApplyButtonVisibile) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        w.ExternalEventHelper = externalEventHelper;
                        w.InitData();
                        mainVm.Datas.Add(new MainInfo()
                        {
                            ExtraInfo = exInfo,
                            BaseVm = w,
                            CanChangePredicate = mainVm.IsCanChange
                        });
                    }
                }
                // OrderBy is stable, so pages with equal Order keep the order in which the
                // reflection scan found them.
                mainVm.Datas = mainVm.Datas.OrderBy(t => t.ExtraInfo.Order).ToList();
                m_MainWindow = new WinMain();
                // Making Revit's main window the owner keeps the wizard tied to it, for example
                // staying above it and minimizing with it.
                new System.Windows.Interop.WindowInteropHelper(m_MainWindow).Owner = Process.GetCurrentProcess().MainWindowHandle;

                m_MainWindow.DataContext = mainVm;
                // Clearing the field here lets a later Execute build a fresh window, and focus
                // goes back to Revit's main window.
                m_MainWindow.Closed += (s, e) =>
                {
                    m_MainWindow = null;
                    WindowAPI.SetActiveWindow(Process.GetCurrentProcess().MainWindowHandle);
                };

            }
            // Runs on every call, so a repeated Execute only shows the existing window again and
            // does not rebuild it.
            m_MainWindow.Show();
        }

        public void CloseWindow()
        {
            if (m_MainWindow != null)
            {
                // The user is warned that unapplied changes are dropped before the open wizard is
                // closed; nothing happens when no window is open.
                string UI_Title = NorroVanRes.UI_Warning_Title;
                string UI_Message = NorroVanRes.UI_Unapply_Warning_ChangeDocument;
                System.Windows.MessageBox.Show(UI_Message, UI_Title);
                m_MainWindow.Close();
                m_MainWindow = null;
            }
        }
        #endregion Methods
    }
}
