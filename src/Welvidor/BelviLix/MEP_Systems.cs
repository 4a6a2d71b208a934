/*
 * Routes sewer connections through a native routing engine: it hands the engine a stored standard
 * route wizard and settings pointer, and drives a modeless WPF window whose view model fills in
 * the routing settings. askSettings builds the window, view model and preview controller once
 * through createWindow, then copies the view model's choices into the engine's settings. Dispose
 * calls releaseResources, which frees native objects held in pointer fields, unhooks the preview
 * handler and disposes the preview controller. The other classes hold an XML-serializable list
 * that maps properties to parameter references.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevSewerStandardConnImp : CRevSewerConnImp
    {
        protected Reference m_elemRef;
        /// <summary>
        /// Handed to the engine as its base wizard type by createRouteWizard.
        /// </summary>
        protected unsafe global::CSewerStdRouteWizard* m_standardWizard;
        /// <summary>
        /// Passed to the view model's init when the window is built, and freed through Module1.badj
        /// and then nulled in releaseResources.
        /// </summary>
        protected unsafe global::CRouteSettings* m_settings;
        protected SewerConnectionWindow m_sewerWnd;
        protected CRevSewerStandardConnectionVM m_sewerVm;
        protected static string m_VmId;
        protected CRevPreviewControl m_previewController;
        protected CRevConnector m_firstConnector;
        protected string m_errorText;

        /// <summary>
        /// Runs once before the type is first used, so every instance passes the same id to the
        /// window configuration.
        /// </summary>
        static CRevSewerStandardConnImp()
        {
            m_VmId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Frees the native objects first, then removes the view-changed handler, then disposes the
        /// preview controller. Each field is nulled after release, so a second call skips what is
        /// already gone instead of freeing it twice.
        /// </summary>
        private unsafe void releaseResources()
        {
            if (m_hostArray != null)
            {
                global::Module1.azlp(m_hostArray, 1u);
                m_hostArray = null;
            }

            if (m_settings != null)
            {
                global::Module1.badj(m_settings, 1u);
                m_settings = null;
            }

            if (m_partSpace != null)
            {
                global::Module1.azlo(m_partSpace, 1u);
                m_partSpace = null;
            }

            // Removes the handler added at the end of createWindow, so the view model's event no
            // longer holds a reference back to this object after disposal.
            if (m_sewerVm != null && m_sewerVm.previewVm != null)
                m_sewerVm.previewVm.ViewChanged -= new EventHandler(onViewChanged);

            if (m_previewController != null)
            {
                ((IDisposable)m_previewController).Dispose();
                m_previewController = null;
            }
        }

        /// <summary>
        /// Returns the host array passed in, unchanged.
        /// </summary>
        public override unsafe global::CConnectionHostArray* askHosts(global::CConnectionHostArray* p0)
        {
            return p0;
        }

        /// <summary>
        /// Creates no new wizard; returns the stored pointer as its base type, so a null field
        /// comes back as null.
        /// </summary>
        public override unsafe global::CRouteWizard* createRouteWizard()
        {
            return (global::CRouteWizard*)m_standardWizard;
        }

        /// <summary>
        /// Opens the window on first call; its choices go into the engine's settings.
        /// </summary>
        public override unsafe bool askSettings(global::CRouteSettings* settings)
        {
            // createWindow returns at once if the window already exists, so repeated calls read
            // from the same view model.
            createWindow();
            return m_sewerVm.getRoutingSettings(settings);
        }

        /// <summary>
        /// routes is not read; both the result and the confChanged flag come from routeRoundResult.
        /// </summary>
        public override unsafe bool drawRoute(global::CRouteArray* routes, bool* confChanged)
        {
            return routeRoundResult(confChanged);
        }

        public override void setErrorText(string errorText)
        {
            // Before the window exists there is no view model, so the text is dropped.
            if (m_sewerVm != null)
                m_sewerVm.setErrorText(errorText);
        }

        /// <summary>
        /// Builds everything only once. The view model is initialised from m_settings and the
        /// branch angles before the preview controller is made, because the controller takes the
        /// view model's previewVm. The view-changed and preview-loaded handlers are attached only
        /// after the window is shown.
        /// </summary>
        protected unsafe void createWindow()
        {
            WindowConfiguration config = null;
            if (m_sewerWnd != null)
                return;

            m_sewerWnd = new SewerConnectionWindow();
            m_sewerWnd.CancelAction = new Action<object>(OnWindowClosed);
            m_sewerWnd.OkAction = new Action<object>(OnOkClicked);

            m_sewerVm = new CRevSewerStandardConnectionVM(m_document);
            m_sewerVm.confChanged += new EventHandler(OnConfChanged);
            m_sewerVm.angleChanged += new EventHandler(OnAngleChanged);
            m_sewerVm.init(m_settings);
            m_sewerVm.initBranchAngles(branchAngles);

            m_previewController = new CRevPreviewControl(m_document, m_sewerWnd, m_sewerVm.previewVm, true);
            // The candidate preview views are the document's 3D views. The preview is then limited
            // to pipes and pipe fittings, with no section-box elements kept.
            m_previewController.createViewList(Welvidor.RevitAPI.Element.ElementIter.ViewInstances(m_document, BuiltInCategory.OST_Views, ViewType.ThreeD));
            m_previewController.sectionBoxElements.Clear();
            m_previewController.previewCategories = new List<BuiltInCategory>();
            m_previewController.previewCategories.Add(BuiltInCategory.OST_PipeCurves);
            m_previewController.previewCategories.Add(BuiltInCategory.OST_PipeFitting);

            // The static id is the key for the window configuration, so every instance of this
            // class shares one configuration.
            config = WindowConfiguration.Create(m_sewerVm, m_VmId, WindowConfigurationFLags.RestorePosition);
            WindowManager.Instance.ShowModelessWindow(m_sewerWnd, config);

            m_sewerVm.previewVm.ViewChanged += new EventHandler(onViewChanged);
            m_previewController.delayedPreviewLoaded += new EventHandler(onPreviewLoaded);
            m_previewController.initViewForConnectionTool();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing, base.Dispose(true) runs in finally, so the base class is cleaned up
            // even if releaseResources throws. The finalizer path skips releaseResources.
            if (disposing)
            {
                try
                {
                    releaseResources();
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

    internal class CRevInstallDalneNexMngr
    {
        private bool m_mcInstalled;
        private static CRevInstallDalneNexMngr m_instance;

        /// <summary>
        /// The protected constructor means instances are made only inside this class or derived
        /// ones; each starts with m_mcInstalled false.
        /// </summary>
        protected CRevInstallDalneNexMngr()
        {
            m_mcInstalled = false;
        }
    }

    /// <summary>
    /// One mapping entry, serialized as the Property and ParameterRef attributes. The parameterless
    /// constructor is the one XmlSerializer uses.
    /// </summary>
    public class CRevParameterMappingItem
    {
        public CRevParameterMappingItem(ParameterMappings id, string pRef)
        {
            targetProperty = id;
            paramRef = pRef;
        }

        public CRevParameterMappingItem()
        {
        }

        [XmlAttribute(AttributeName = "Property")]
        public ParameterMappings targetProperty { get; set; }

        [XmlAttribute(AttributeName = "ParameterRef")]
        public string paramRef { get; set; }
    }

    [XmlRoot(ElementName = "ParameterMappings")]
    public class CRevParameterMapping : CRevSerializeXmlBase
    {
        /// <summary>
        /// fromScratch true starts with an empty list. false leaves items unset, as the
        /// parameterless constructor does. itemById and setDefaultMapping iterate items directly,
        /// so it must be assigned before they are called.
        /// </summary>
        public CRevParameterMapping([MarshalAs(UnmanagedType.U1)] bool fromScratch)
        {
            format = "142";
            if (fromScratch)
                items = new List<CRevParameterMappingItem>();
        }

        public CRevParameterMapping()
        {
            format = "142";
        }

        [XmlElement(ElementName = "Mapping", IsNullable = false)]
        public List<CRevParameterMappingItem> items { get; set; }

        /// <summary>
        /// Linear search that returns the first entry with this id, or null. If ids are duplicated,
        /// the later entries are never found.
        /// </summary>
        public CRevParameterMappingItem itemById(ParameterMappings id)
        {
            foreach (CRevParameterMappingItem item in items)
            {
                if (item.targetProperty == id)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Fills a mapping only when none is set yet. An absent id gets a new entry; an entry whose
        /// paramRef is null or empty is filled in. An entry that already holds a reference is left
        /// alone and false is returned. For example, for an id already mapped to "A",
        /// setDefaultMapping(id, "B") returns false and the id stays "A".
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool setDefaultMapping(ParameterMappings id, string paramRef)
        {
            CRevParameterMappingItem item = itemById(id);
            if (item != null && !string.IsNullOrEmpty(item.paramRef))
                return false;

            if (item == null)
            {
                item = new CRevParameterMappingItem(id, paramRef);
                items.Add(item);
            }
            else
            {
                item.paramRef = paramRef;
            }

            return true;
        }

        /// <summary>
        /// Deserializes through the base helper, typed to this class.
        /// </summary>
        public static CRevParameterMapping fromXmlString(string data)
        {
            return CRevSerializeXmlBase.fromXmlString<CRevParameterMapping>(data);
        }
    }
}
