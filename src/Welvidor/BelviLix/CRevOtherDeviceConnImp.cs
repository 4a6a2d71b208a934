/*
 * Adapts the radiator connection flow for devices that are not radiators. askSettings tags the
 * route settings as device type OTHER and then hands them to the radiator base, unless a height
 * request is pending. connectionViewModel builds a view model seeded with the main pipe's
 * insulation name.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public unsafe partial class CRevOtherDeviceConnImp : CRevRadiatorConnImp
    {
        /// <summary>
        /// Static, so it is generated once for this class and shared by every instance; it is
        /// separate from the radiator class's own private id.
        /// </summary>
        private static string m_VmId = System.Guid.NewGuid().ToString();

        public CRevOtherDeviceConnImp(UIDocument uiDoc)
            : base(uiDoc)
        {

        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override unsafe bool askSettings(CRouteSettings* settings)
        {
            bool ret = true;
            // While a height request is pending, the settings are left unchanged and the base
            // askSettings is skipped entirely.
            if (m_pipeConnCommandEvent == PipeConnectionCommandEvents.heightRequested)
            {
                return ret;
            }

            (*settings).setDeviceType(CRouteSettings.DeviceType.OTHER);

            GC.KeepAlive(this);
            return base.askSettings(settings);
        }

        protected override unsafe void getRouteSettings(CRouteSettings* settings)
        {
            //default everything. Agent's settings are taken
            //at AskSettings.
            base.getRouteSettings(settings);
        }

        protected override CRevPipeConnectionVM connectionViewModel(MEPCurveType defaultCurveType, ref string viewModelId)
        {
            string insTypeName = null;
            viewModelId = m_VmId;

            // The name stays an empty string, never null, when neither the shared parameter nor an
            // insulation instance supplies one.
            insTypeName = string.Empty;

            // The shared-parameter value takes priority over the name of the pipe's insulation
            // instance.
            m_mainPipe1.Parameters.tryGetValue(CSharedParamId.PmInsulationMaterial, ref insTypeName);
            if (string.IsNullOrEmpty(insTypeName) && m_mainPipe1.insulationInstance != null)
            {
                insTypeName = m_mainPipe1.insulationInstance.Name;
            }

            GC.KeepAlive(this);
            CRevPipeConnectionVM ret = new CRevOtherPipeConnectionVM(m_document, defaultCurveType, insTypeName);

            return ret;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
            // Own cleanup runs first; base cleanup sits in finally so it still runs if dispose()
            // throws.
            if (A_0)
            {
                try
                {
                    this.dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
