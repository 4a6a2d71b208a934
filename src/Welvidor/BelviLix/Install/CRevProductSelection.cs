/*
 * Connects the product browser to the add-in. The constructor initialises the native module with
 * the add-in window handle and unit manager and registers the instance as the current
 * unit-decimals provider, which cleanup clears again on Dispose. While the selection window is
 * open, an installation-method message stores the chosen method and closes the window with a
 * positive result.
 */
using System;
using Autodesk.Revit.DB;
using QProductBrowse;
using Welvidor.WPFAPI.Message;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Install;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Install
{
    public class CRevProductSelection : QProductBrowse.Common.IUnitDecimals, Welvidor.WPFAPI.Message.IObserver<GenericMessage<CRevInstallationMethod>> ,IDisposable
    {
        private CRevInstallationMethod m_installationMethod;
        private CRevProductManager m_prManager;
        private CRevSelectProductVM m_mainVm = null;
        private ProductSelectionWindow m_mainWindow = null;
        private ViewDiscipline m_lastDiscipline;
        private CRevProduct m_predefinedSelection;
        private static QProductProperties.HostedProductProperties m_propHost;
        private static string m_VmId;

        public unsafe CRevProductSelection(CRevProductManager prManager)
        {
            this.m_prManager = prManager;
            NativeModule.initWindowHandle((HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer());
            NativeModule.initUnitManager((CUnitManager*)NativeModule.unitManager(), (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer());
            // CUnits.current holds one provider, so the last instance constructed wins, and
            // cleanup sets it to null regardless of which instance is registered.
            QProductBrowse.Common.CUnits.current.unitDecimals = this;
        }

        private void cleanup()
        {
            QProductBrowse.Common.CUnits.current.unitDecimals = null;
            GC.KeepAlive(this);
        }

        public virtual void HandleMessage(GenericMessage<CRevInstallationMethod> msg)
        {
            // Messages that arrive while no window is open are ignored and leave the stored method
            // unchanged.
            if (this.m_mainWindow != null)
            {
                this.m_installationMethod = msg.Content;
                this.m_mainWindow.DialogResult = true;
                this.m_mainWindow.Close();
            }
            GC.KeepAlive(this);
        }
        private void setLastActiveDiscipline()
        {
            if (this.m_mainVm != null)
            {
                // Electrical takes precedence over piping; with neither active, or with no view
                // model, the discipline falls back to Mechanical.
                if (this.m_mainVm.electricalActive)
                {
                    this.m_lastDiscipline = Autodesk.Revit.DB.ViewDiscipline.Electrical;
                }
                else if (this.m_mainVm.pipingActive)
                {
                    this.m_lastDiscipline = Autodesk.Revit.DB.ViewDiscipline.Plumbing;
                }
                else
                {
                    this.m_lastDiscipline = Autodesk.Revit.DB.ViewDiscipline.Mechanical;
                }
            }
            else
            {
                this.m_lastDiscipline = Autodesk.Revit.DB.ViewDiscipline.Mechanical;
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                cleanup();
            }
            return;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Runs once, before first use of the class; all instances share one properties host and
        /// one random id string.
        /// </summary>
        static CRevProductSelection()
        {
            CRevProductSelection.m_propHost = new QProductProperties.HostedProductProperties();
            CRevProductSelection.m_VmId = Guid.NewGuid().ToString();
        }
    }
}
