/*
 * Configures pipe connections to radiator-style devices. It limits which system classifications a
 * device may have, based on the first selected device. It creates the radiator view model, with
 * flow enabled only when several devices are selected. getRouteSettings starts from the base
 * settings and then overwrites route, redundancy and D/H/L dimensions from the view model. Dispose
 * runs own cleanup before the base class cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    public unsafe partial class CRevRadiatorConnImp : CRevPipeConnImp
    {
        private static string m_VmId = System.Guid.NewGuid().ToString();

        public CRevRadiatorConnImp(UIDocument uiDdoc)
            : base(uiDdoc)
        {
        }

        /// <summary>
        /// With no devices the list holds only classification 8. Otherwise it holds 8 plus either 7
        /// or 19, chosen only from the first device's end connectors.
        /// </summary>
        public override List<MEPSystemClassification> allowedDeviceSystemClassifications()
        {
            List<MEPSystemClassification> ret = null;
            CRevProductElement prod = null;

            ret = new List<MEPSystemClassification>();
            ret.Add((MEPSystemClassification)8);

            if (m_devices.Count > 0)
            {
                prod = m_devices.ElementAt(0);
                //To support DHW, and future added systems.
                if (prod.endConnectors.hasSystemClassification((MEPSystemClassification)7))
                {
                    ret.Add((MEPSystemClassification)7);
                }
                else
                {
                    ret.Add((MEPSystemClassification)19);
                }
            }

            GC.KeepAlive(this);
            return ret;
        }

        protected override ViewModels.CRevPipeConnectionVM connectionViewModel(MEPCurveType defaultCurveType, ref string viewModelId)
        {
            viewModelId = m_VmId;

            // Flow support needs at least two devices; one device gives false.
            bool bSupportFlow = m_devices.Count > 1;
            CRevPipeConnectionVM ret = new CRevRadiatorConnectionVM(m_document, defaultCurveType, bSupportFlow);

            GC.KeepAlive(this);
            return ret;
        }

        protected override unsafe void getRouteSettings(CRouteSettings* settings)
        {
            base.getRouteSettings(settings);
            CRouteSettings.DeviceType nDeviceType = (*settings).getDeviceType();
            // Without a view model, the settings stay exactly as the base produced them.
            if (m_pipeVm != null)
            {
                //DHW and HEAT
                bool bIsRadiator = (nDeviceType == CRouteSettings.DeviceType.RADIATOR);
                // Radiator devices map connectionType 1 to a direct, weld-on pipe with both flags
                // OR-ed together. Any other radiator value maps to an unknown route with loop
                // redundancy.
                if (bIsRadiator == true)
                {
                    if (m_pipeVm.connectionType == 1)
                    {
                        //Radiator connection dialog includes only WELD_ON choice.
                        (*settings).setRoute(CRouteSettings.PipeType.PIPE);
                        (*settings).setConnectionRedundancyType(CRouteSettings.ConnectionType.CONNECTION_REDUNDANCY_DIRECT | CRouteSettings.ConnectionType.CONNECTION_PIPE_WELD_ON);
                    }
                    else
                    {
                        (*settings).setRoute(CRouteSettings.PipeType.UNKNOWN); // default
                        (*settings).setConnectionRedundancyType(CRouteSettings.ConnectionType.CONNECTION_REDUNDANCY_LOOP);
                    }
                }
                else if (m_pipeVm.connectionType == 2)
                {
                    (*settings).setRoute(CRouteSettings.PipeType.UNKNOWN);
                }
                else if (m_pipeVm.connectionType == 1)
                {
                    (*settings).setRoute(CRouteSettings.PipeType.PIPE);
                }
                else if (m_pipeVm.connectionType == 3)
                {
                    (*settings).setRoute(CRouteSettings.PipeType.TRUNKPIPE);
                }

                // The view model values are divided by 1000, so a DValue of 20 becomes 0.02; H and
                // L follow the same scaling.
                double dD = m_pipeVm.DValue.Value / 1000.0; // to meters
                (*settings).setD(dD);
                double dH = m_pipeVm.HValue.Value / 1000.0;
                (*settings).setH(dH);
                double dL = m_pipeVm.LValue.Value / 1000.0;
                (*settings).setL(dL);
                (*settings).setUseExactL(m_pipeVm.useExactL);
            }

            GC.KeepAlive(this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
            // Own cleanup runs first; base cleanup is in finally so it still happens if dispose()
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
