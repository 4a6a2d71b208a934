using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Relates with the Autodesk Revit API.
    /// This class is our management class that uses Autodesk's PreviewControl class.
    /// The PreviewControl class is Autodesk's .NET class wrapper for native C++ Revit class PreviewControl.
    /// </summary>
    public partial class CRevPreviewControl : IDisposable
    {
        /// <summary>
        /// The tolerance offset that will be used to expand the section box.
        /// This value is used when creating the section box of the preview view.
        /// </summary>
        public double toleranceOffset { get; set; }

        /// <summary>
        /// Returns Autodesk's temporary view id for preview generation.
        /// <para>Horizontal preview view is normal plan view where the Z direction is used in the section box for cutting joints.</para>
        /// <para>Vertical preview view is inverted 3D orthographic view where the X direction is used in the section box for cutting joints.</para>
        /// </summary>
        /// <remarks>
        /// If this attribute is just set to null, then the <see cref="PreviewControl"/> takes the first available view in Revit model. If there is not
        /// available view, there is still no view shown to user.
        /// The PreviewControl will own all ElementId and reference type variables that it is given.
        /// </remarks>
        public ElementId currentPreviewViewId { get { return m_currentPreviewViewId; } }

        /// <summary>
        /// The property determines which element categories will be included to the view range for the preview view.
        /// </summary>
        public List<BuiltInCategory> previewCategories { get; set; }

        /// <summary>
        /// Tells if the zooming level of the preview should be saved when the PreviewControl is closed and reloaded
        /// when the Connection tool is opened again. By default the zooming level saving is disabled by the constructor.
        /// </summary>
        public bool saveZoomingLevel { get; set; }

        /// <summary>
        /// Returns the list of Revit section box elements.
        /// </summary>
        ///<remarks>The method needs to be virtual so that it can be overridden if needed.</remarks>
        public virtual List<Element> sectionBoxElements { get { return m_sectionBoxElements; } }



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="previewHost">Connection Tool's host that is the ErpToolConnect.View.CRevConnectToolViewModel class.</param>
        /// <param name="controlVM">The view model of Preview settings user control.</param>
        /// <param name="rememberZoomingLevel">
        /// True, if to save the zooming level into preview file as custom property when the connection tool is closed.
        /// This level will be reloaded when the connection tool is opened again.
        /// </param>
        public CRevPreviewControl(Document doc, IRevUserControlHost previewHost, CRevViewSelectorVM controlVM, bool rememberZoomingLevel)
            : this(doc, previewHost, controlVM)
        {
            this.saveZoomingLevel = rememberZoomingLevel;
        }



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="previewHost">Connection Tool's host that is the ErpToolConnect.View.CRevConnectToolViewModel class.</param>
        /// <param name="controlVM">The view model of Preview settings user control.</param>
        public CRevPreviewControl(Document doc, IRevUserControlHost previewHost, CRevViewSelectorVM controlVM)
        {
            m_host = previewHost;
            m_controlVM = controlVM;
            m_doc = doc;
            m_previewCtrl = null;
            m_tempViews = new Dictionary<ElementId, ElementId>();
            m_sectionBoxElements = new List<Element>();
            m_previewOrientation = null;
            m_currentPreviewViewId = null;
            toleranceOffset = 0;
            delayedPreviewLoadedTimeOut_ms = 0;
            saveZoomingLevel = false;
            m_upperZoomCorner = null;
            m_lowerZoomCorner = null;
        }



        /// <summary>
        /// Creates the Revit objects that are needed by the preview control class.
        /// </summary>
        /// <remarks>
        /// This method is utilised for example when Connection tool's preview settings are opened first time.
        /// More views are not dynamically generated, but there is preview and one user selected view.
        /// </remarks>
        public void initViewForConnectionTool()
        {
            // An existing control gets a 1 ms wait before the delayed load event, while a fresh
            // control gets 500 ms, which is well past the timer's 50 ms first run.
            if (m_previewCtrl != null)
            {
                delayedPreviewLoadedTimeOut_ms = 1;
            }
            else
            {
                delayedPreviewLoadedTimeOut_ms = 500;
            }

            // Creating the preview view changes the document, so it has to run inside an open
            // transaction; an exception thrown before Commit leaves the transaction to be rolled
            // back when it is disposed.
            using (Transaction createView = new Transaction(m_doc))
            {
                createView.Start("Init view");
                // The false argument is passed through unchanged to the view creation.
                createNewPreviewView(false);
                createView.Commit();
            }
        }



        /// <summary>
        /// Event is triggered when the preview control is ready to be used. This is safe to use in ViewSIM file.
        /// </summary>
        public event EventHandler delayedPreviewLoaded;

        /// <summary>
        /// Updates the view range for preview create a new Revit view for preview and reset the used preview control.
        /// </summary>
        public void updateView()
        {        
            onViewChanged(this, new System.EventArgs());
        }

        /// <summary>
        /// Tells whether the preview control is usable.
        /// </summary>
        /// <returns>True, if the preview control has been loaded. Otherwise returns false</returns>
        public bool isLoaded()
        {
            if (m_previewCtrl != null && m_previewCtrl.IsLoaded == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Creates a temporary view that uses the Revit default 3D view volume.
        /// </summary>
        public void createTemporary3DView()
        {
            View3D threeDView = null;
            ViewFamilyType viewFamilyType = null;
            IEnumerator<ViewFamilyType> ivft = null;

            // An existing 3D view is reused only when it is not perspective, not locked and can be
            // edited; otherwise a new isometric view is created.
            List<View> viewf3d = ElementIter.ViewInstances(m_doc, BuiltInCategory.OST_Views, ViewType.ThreeD);
            bool flagf3d = false;
            foreach (View vf in viewf3d)
            {
                threeDView = vf as View3D;
               
                if (threeDView != null && (threeDView.IsPerspective == false && threeDView.IsLocked == false
                    &&(ElementBase.PermissionToEditElement(m_doc, vf.Id) == true)))
                {
                    flagf3d = true;
                    break;
                }
            } 

            // If this branch is skipped, threeDView holds a reused existing view and
            // m_temporary3DView is left unchanged, so deleteTemporary3DView never removes a view
            // that the user owns.
            if (viewf3d.Count == 0 || flagf3d == false)
            {
                // The loop keeps the last type visited, so if no three-dimensional family exists,
                // viewFamilyType is the last type of any family, or null when there are none.
                using (ivft = ElementIterGeneric.Elements<ViewFamilyType>(m_doc).GetEnumerator())
                {
                    while (ivft.MoveNext())
                    {
                        viewFamilyType = ivft.Current;

                        if (viewFamilyType.ViewFamily == ViewFamily.ThreeDimensional)
                        {
                            break;
                        }
                    }
                }
                

                using (Transaction viewCreate3D = new Transaction(m_doc, "Create 3D View"))
                {
                    viewCreate3D.Start();
                    threeDView = View3D.CreateIsometric(m_doc, viewFamilyType.Id);
                    string viewName = CRevString.localStr(61011, "Temporary 3D View");
                    // The name comes from the localized string table with an English fallback, and
                    // Revit rejects a name that is already used by another view.
                    threeDView.Name = viewName;
                    viewCreate3D.Commit();
                    // The wrapper is recorded only after Commit, so a failed creation leaves no
                    // reference to a view that was rolled back.
                    m_temporary3DView = new CRevElement(threeDView);
                }
            }
        }



        /// <summary>
        /// Safely deletes the temporary 3D view object from Revit document.
        /// </summary>
        public void deleteTemporary3DView()
        {
            Element e = null;
            // The explicit bool cast asks the wrapper whether it refers to anything, so a null or
            // empty reference skips the whole transaction.
            if ((bool)m_temporary3DView)
            {
                using (Transaction deleteViews = new Transaction(m_doc, "Delete temporary objects"))
                {
                    deleteViews.Start();
                    e = null;
                    // The cached element object may be stale after document changes, so it is
                    // looked up again by its stored 64-bit id.
                    if (!m_temporary3DView.element.IsValidObject)
                    {
                        e = m_doc.GetElement(ElemId.Create(m_temporary3DView.Id64));
                    }
                    else
                    {
                        e = m_temporary3DView.element as Autodesk.Revit.DB.Element;
                    }
                    // The element may already have been deleted by the user, and in that case only
                    // the reference is cleared.
                    if (e != null)
                    {
                        m_doc.Delete(e.Id);
                    }
                    // The reference is cleared before Commit so that a second call does nothing
                    // even if this view was already gone.
                    m_temporary3DView = null;
                    deleteViews.Commit();
                }
            }
        }



        /// <summary>
        /// Deletes the used PreviewControl that is still usable and belongs to our VM class.
        /// </summary>
        public void deletePreviewControl()
        {
            if (m_previewCtrl != null)
            {
                // The wrapper is released at once rather than left to the finalizer, and the field
                // is set to null so that isLoaded and later calls see that no control exists.
                m_previewCtrl.Dispose();

                m_previewCtrl = null;
            }
        }

        /// <summary>
        /// Finishes the used preview control and deletes all objects that Revit's Preview control class
        /// was using.
        /// </summary>
        /// <remarks>
        /// Connection tool creates temporary view to Revit document that it has opened. These view objects are
        /// also deleted in this method.
        /// </remarks>
        public void finishPreview()
        {
            // The control is released before its views are deleted, so no view is removed while
            // the preview is still showing it.
            deletePreviewControl();
            deleteTemporaryViews();
        }


        /// <summary>
        /// Deletes the temporary Revit views that were created for the preview control.
        /// </summary>
        private void deleteTemporaryViews()
        {
            // Precondition: Delete needs an open transaction, and this method starts none of its
            // own, so the caller has to supply one.
            Element temporaryViewElement = null;
            ElementId viewId = null;

            // Verify valid data
            if (m_tempViews == null)
            {
            }
            else
            {
                // The values, not the keys, hold the ids of the views that are deleted.
                foreach(ElementId dictEId in m_tempViews.Values)
                {
                    viewId = dictEId;

                    temporaryViewElement = m_doc.GetElement(viewId);

                    // Ids whose elements are already gone are skipped, so deleting twice or after
                    // the user has removed a view does not throw.
                    if (temporaryViewElement != null && temporaryViewElement.IsValidObject == true)
                    {
                        // The view is valid and want to delete the view
                        m_doc.Delete(viewId);
                    }
                }

                // Since temporary views are now removed, clean the instance list that remembered the views.
                m_tempViews.Clear();
            }
        }



        #region Private data

        /// <summary>
        /// A timeout value in milliseconds that tells how long the m_timer object will wait until checking if the Revit internal preview control is loaded.
        /// </summary>
        /// <remarks>
        /// If the timeout value is less than 1, then the timer is not at all started and event delayedPreviewLoaded is triggered almost
        /// immediately after the preview control has been loaded to environment.
        /// This timer event, if it is started, always waits at least 50 milliseconds until it runs the first time. The timeout value should be higher
        /// than that as the first run cannot notice the Preview control if it is still started.
        /// </remarks>
        private int delayedPreviewLoadedTimeOut_ms;       


        /// <summary>
        /// The control which has this preview control in it.
        /// </summary>
        private IRevUserControlHost m_host;

        /// <summary>
        /// The controller of the preview control.
        /// </summary>
        private CRevViewSelectorVM m_controlVM;
        /// <summary>
        /// The Revit document.
        /// Needed to create any Revit state changes to document!
        /// </summary>
        private Document m_doc;


        /// <summary>
        /// The collection of views which the preview is using. The first element value is the ElementId value of a view from Revit
        /// and the second value is the reference that is used to the Revit view.
        /// </summary>
        private Dictionary<ElementId, ElementId> m_tempViews;


        /// <summary>
        /// The preview control that is the current viewer.
        /// </summary>
        private PreviewControl m_previewCtrl;


        /// <summary>
        /// The list of section box elements that have a section box element ElementId property set.
        /// </summary>
        private List<Element> m_sectionBoxElements;


        /// <summary>
        /// The orientation of preview where the preview parametrization is based.
        /// </summary>
        private ViewOrientation3D m_previewOrientation;


        /// <summary>
        /// The preview view Revit ElementId.
        /// </summary>
        private ElementId m_currentPreviewViewId;


        /// <summary>
        /// The reference for temporary view object.
        /// </summary>
        private CRevElement m_temporary3DView;


        /// <summary>
        /// The zoom level start point for the upper zooming corner.
        /// </summary>
        private XYZ m_upperZoomCorner;


        /// <summary>
        /// The zoom level start point for the lower zooming corner.
        /// </summary>
        private XYZ m_lowerZoomCorner;

        /// <summary>
        /// Timer used to check if the preview has been loaded to environment within 500 milliseconds.
        /// </summary>
        private System.Timers.Timer m_timer;


        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the explicit Dispose path releases the control; there is no finalizer and
                // the false branch does nothing.
                DisposeUnmanagedResources();
            }
        }

        /// <summary>
        /// Releases the PreviewControl wrapper object.
        /// </summary>    
        private void DisposeUnmanagedResources()
        {
            if (m_previewCtrl != null)
            {
                m_previewCtrl.Dispose();
            }

            // This keeps the object reachable until the native-backed wrapper has been released.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Releases the PreviewControl wrapper object.
        /// </summary>
        public void Dispose()
        {
            // This calls the above function and unmanaged resource is safely released.
            
            Dispose(true);
            // A finalizer is suppressed even though none is declared here, and this stays harmless
            // if a subclass adds one.
            GC.SuppressFinalize(this);

            GC.KeepAlive(this);
        }

        #endregion

        #endregion
    }
}
