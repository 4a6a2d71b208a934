/*
 * Prepares wire-type data from the active Revit document's electrical settings.
 * CRevRegisterIdlingEvent is an external-event handler whose Execute forwards to
 * registerIdlingEvent on CRevWireTypeManagement.instance. The static constructor gives the class a
 * fresh GUID string id, the BEFORE_START state and no external event. The instance constructor
 * captures the add-in's UIApplication once. initWireTypesList and initWireTypeParameters both read
 * ActiveUIDocument.Document at call time, so they act on whichever document is active when they
 * run.
 */
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Electrical.Element;

namespace Welvidor.BelviLix
{
    /////////////////////////////////////////////////////////////////////////////
    internal class CRevRegisterIdlingEvent : IExternalEventHandler
    {
        /// <summary>
        /// Revit calls Execute in API context when the external event is raised, which is where
        /// registration has to happen.
        /// </summary>
        public virtual void Execute(UIApplication app)
        {
            CRevWireTypeManagement.instance.registerIdlingEvent();
        }

        /// <summary>
        /// Revit uses this name to identify the handler.
        /// </summary>
        public virtual String GetName()
        {
            var ret = "Register idling event";
            return ret;
        }
    } // CRevRegisterIdlingEvent


    /////////////////////////////////////////////////////////////////////////////
    internal partial class CRevWireTypeManagement
    {
        private UIApplication m_uiApplication;
        private static string m_VmId;
        private static CurrentManagementState sm_state;
        private static ExternalEvent sm_registerIdlingEvent;
        private static CRevWireTypeManagement sm_instance;

        /// <summary>
        /// The constructor is protected, so instances can only be created from this class or a
        /// subclass.
        /// </summary>
        protected CRevWireTypeManagement()
        {
            m_uiApplication = GalbeFenModule.activeAddIn.UIApp;
        } // CRevWireTypeManagement

        /// <summary>
        /// Items are numbered from 1 in the order WireTypes enumerates. For example, three wire
        /// types get the numbers 1, 2 and 3, and each also carries its element id value.
        /// </summary>
        List<CRevWireTypeVM> initWireTypesList()
        {
            var ret = new List<CRevWireTypeVM>();

            Autodesk.Revit.DB.Electrical.ElectricalSetting revitElecSettings = m_uiApplication.ActiveUIDocument.Document.Settings.ElectricalSetting;
            int n = 1;
            foreach (Autodesk.Revit.DB.Electrical.WireType w in revitElecSettings.WireTypes)
            {
                WireTypeData wireTypeData = new WireTypeData(w);

                var wtvm = new CRevWireTypeVM(w.Id.GetValue(), n++, wireTypeData);

                ret.Add(wtvm);

            }

            return ret;
        } // initWireTypesList


        void initWireTypeParameters()
        {
            // Binding parameters and setting values both modify the document, so they run inside
            // this transaction. If an exception is thrown before Commit, disposing the started
            // transaction rolls every change back.
            var tran = new Autodesk.Revit.DB.Transaction(m_uiApplication.ActiveUIDocument.Document, "Init parameters");

            using (var trans = tran)
            {

                tran.Start();

                // Three shared parameter definitions are bound to the Wire category in the same
                // transaction as the value writes below.
                var paramDefinition = GalbeFenModule.paramDefinitions.definition(CSharedParamId.VIEW_REV_PROJECT_WIREPERPHASEMATERIAL);
                paramDefinition.bindToCategory(m_uiApplication.ActiveUIDocument.Document, BuiltInCategory.OST_Wire);

                var paramDefinition2 = GalbeFenModule.paramDefinitions.definition(CSharedParamId.VIEW_REV_PROJECT_WIREPENMATERIAL);
                paramDefinition2.bindToCategory(m_uiApplication.ActiveUIDocument.Document, BuiltInCategory.OST_Wire);

                var paramDefinition3 = GalbeFenModule.paramDefinitions.definition(CSharedParamId.VIEW_REV_PROJECT_WIRENEUTRALMATERIAL);
                paramDefinition3.bindToCategory(m_uiApplication.ActiveUIDocument.Document, BuiltInCategory.OST_Wire);

                Autodesk.Revit.DB.Electrical.ElectricalSetting revitElecSettings = m_uiApplication.ActiveUIDocument.Document.Settings.ElectricalSetting;
                foreach (Autodesk.Revit.DB.Electrical.WireType w in revitElecSettings.WireTypes)
                {
                    WireTypeData wireTypeData = new WireTypeData(w);
                    // A new CElementParameters is created for each value and disposed right after
                    // its single setValue call.
                    using (var paramValue = new CElementParameters(w))
                        paramValue.setValue(CSharedParamId.CONDUCTOR_INSULATION_MATERIAL, wireTypeData.ConductorProperties.InsulationName);
                    using (var paramValue = new CElementParameters(w))
                        paramValue.setValue(CSharedParamId.CONDUCTOR_PHASE_MATERIAL, wireTypeData.ConductorProperties.PhaseMaterialName);
                    using (var paramValue = new CElementParameters(w))
                        paramValue.setValue(CSharedParamId.CONDUCTOR_PE_MATERIAL, wireTypeData.ConductorProperties.PEMaterialName);
                    using (var paramValue = new CElementParameters(w))
                        paramValue.setValue(CSharedParamId.VIEW_REV_PROJECT_WIREPENMATERIAL, wireTypeData.ConductorProperties.NeutralMaterialName);
                }

                tran.Commit();
            }

        } // initWireTypeParameters

        /////////////////////////////////////////////////////////////////////////////
        //
        static CRevWireTypeManagement()
        {
            var g = System.Guid.NewGuid();
            m_VmId = g.ToString();
            sm_state = CurrentManagementState.BEFORE_START;

            sm_registerIdlingEvent = null;

        } // CRevWireTypeManagement
    }
}
