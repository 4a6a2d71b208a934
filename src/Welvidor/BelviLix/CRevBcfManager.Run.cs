using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.BCF;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevBcfManager
    {
        /// <summary>
        /// A manager that shows the given topics, viewpoints and images in the BCF manager window.
        /// </summary>
        public CRevBcfManager(UIDocument uiDoc, string userName, CBcfProject bcfProject, Dictionary<Guid, CBcfvViewpoint> viewPoints, Dictionary<Guid, BitmapImage> images, CRevBcfManagerExternalData externalData)
        {
            m_uiDocument = uiDoc;
            m_userName = userName;
            m_bcfProject = bcfProject;
            m_viewPoints = viewPoints;
            m_images = images;
            m_externalData = externalData;
        }

        /// <summary>
        /// Opens the BCF manager window (one at a time) with this manager's topics. A window still
        /// open is reused: its topics are cleared first, and with saveAndClearAdd the user is
        /// first asked where to save them.
        /// </summary>
        public void run()
        {
            if (sm_bcfWnd != null && sm_bcfWnd.IsLoaded)
            {
                m_bcfWnd = sm_bcfWnd;
                m_bcfVM = sm_bcfVM;
                if (m_externalData != null && m_externalData.openingMethod == BcfReportOpeningMethod.saveAndClearAdd && m_bcfVM.hasTopics())
                {
                    m_bcfVM.exportWithSaveAs();
                }
                m_bcfVM.forceClear();
            }
            else
            {
                m_bcfVM = new CRevBcfManagerVM();
                m_bcfVM.init(m_uiDocument, new CRevBcfManagerDialogData(m_uiDocument, m_userName, m_externalData));
                // The view model records the interrupt; this manager then acts on it in Revit.
                RelayCommand vmInterrupt = m_bcfVM.InterruptCommand;
                m_bcfVM.InterruptCommand = new RelayCommand(p => { vmInterrupt.Execute(p); interruptOccured(p); }, p => vmInterrupt.CanExecute(p));
                m_bcfWnd = new BCFManagerWindow();
                sm_bcfWnd = m_bcfWnd;
                sm_bcfVM = m_bcfVM;
                m_bcfVM.addProject(m_bcfProject, m_viewPoints, m_images);
                WindowManager.Instance.ShowModelessWindow(m_bcfWnd, m_bcfVM);
                GC.KeepAlive(this);
                return;
            }
            m_bcfVM.addProject(m_bcfProject, m_viewPoints, m_images);
            m_bcfWnd.Show();
            m_bcfWnd.Activate();
            GC.KeepAlive(this);
        }
    }
}
