/*
 * Pipe connection variant limited to domestic cold water, domestic hot water and other-pipe
 * systems. It supplies its own connection view model under a shared id. It also overrides the
 * route settings the base class fills in with the view model's connection type and two diameter
 * values. Branch offsets for a single pipe are refused in one specific two-host case.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public partial class CRevWaterConnImp: CRevPipeConnImp
    {
        /// <summary>
        /// Shared by every instance. The static constructor creates it once, so all instances in
        /// the running add-in report the same view-model id.
        /// </summary>
        private static string m_VmId;

        static CRevWaterConnImp()
        {
            Guid vmGuid = Guid.NewGuid();
            m_VmId = vmGuid.ToString();
        }

        public CRevWaterConnImp(UIDocument uiDoc)
          : base(uiDoc)
        {
        }

        public override List<MEPSystemClassification> allowedDeviceSystemClassifications()
        {
            List<MEPSystemClassification> systemTypeList = null;
            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            systemTypeList = new List<MEPSystemClassification>();
            systemTypeList.Add(MEPSystemClassification.DomesticColdWater);
            systemTypeList.Add(MEPSystemClassification.DomesticHotWater);
            systemTypeList.Add(MEPSystemClassification.OtherPipe);
            GC.KeepAlive(this);
            return systemTypeList;
        }

        unsafe protected override void getRouteSettings(CRouteSettings* settings)
        {
            // The base settings are filled in first and then overridden; without a view model the
            // base values stay as they are.
            base.getRouteSettings(settings);
            if (m_pipeVm != null)
            {
                // Only connection types 1 and 2 change the setting; any other value keeps what the
                // base class set.
                if (m_pipeVm.connectionType == 1)
                {
                    Module1.beny(settings, CRouteSettings.ConnectionType.cnNothing);
                }
                else if (m_pipeVm.connectionType == 2)
                {
                    Module1.beny(settings, CRouteSettings.ConnectionType.cnThreaded);
                }

                // Both values are divided by 1000 before being passed on, so 20 becomes 0.02.
                double extDiam = (double)m_pipeVm.DValue.Value;
                Module1.bfdu(settings, extDiam / 1000.0);

                double insDiam = (double)m_pipeVm.HValue.Value;
                Module1.bccn(settings, insDiam / 1000.0);
            }
            GC.KeepAlive(this);
            return;
        }

        protected override CRevPipeConnectionVM connectionViewModel(MEPCurveType defaultCurveType, ref string viewModelId)
        {
            viewModelId = m_VmId;
            CRevPipeConnectionVM  temp = new CRevWaterPointConnectionVM(m_document, defaultCurveType);
            return temp;
        }

        unsafe protected override bool isOnePipeBranchOffsetAllowed()
        {
            bool bretValue;
            CConnectionHostArray* hostArray = Module1.bdga(m_pipeWizard);
            // Branch offset is refused only when there are exactly two hosts and Module1.bfdw
            // returns a pipe host for which Module1.bfdt gives 1. Any other host count, a null
            // host or any other result allows it.
            if (Module1.bbeh((CObjArray*)hostArray) == 2)
            {
                CConnectionHost* host = Module1.bfdw(hostArray, CConnectionHost.hostTypeKinds.htPipe, 1);
                if (host != null && Module1.bfdt(host) == 1)
                {
                    bretValue = false;
                    GC.KeepAlive(this);
                    return bretValue;
                }
            }

            bretValue = true;
            return bretValue;
        }

        /// <summary>
        /// The water point connection holds nothing of its own beyond what the base releases.
        /// </summary>
        private void CleanUp()
        {
        }

        override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    CleanUp();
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
