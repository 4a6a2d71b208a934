/*
 * Previews one CGeometryModel at a time on a drawing control. display applies the model's view
 * mode, rotation behaviour and zoom, and a null model resets the view instead. reset disposes the
 * held geometry, so a model passed to display is disposed by this control when it is replaced
 * through a null display or when reset is called. CGeometryModel bundles the geometry with its
 * zoom flag, 3D flag and integer view mode.
 */
using System;
using Microsoft.Win32;

namespace BelviLix.Plugins.Features1.UI.Views
{
    internal class C3dGeometryPreviewControl : winQpd.CQmdControl
    {
        CGeometryModel m_pGeom;

        public C3dGeometryPreviewControl(System.Windows.Forms.UserControl view3DControl) : 
           base(view3DControl)
        {
            m_pGeom = null;            
        }

        public void display(CGeometryModel geom)
        {
            m_pGeom = geom;
            if (geom != null)
            {
                // 3D models allow rotating with the left mouse button and 2D models disable it;
                // both branches otherwise set the view mode and fit the geometry the same way.
                if (m_pGeom.Is3dGeo)
                {
                    Qdraw.viewMode viewMode = (Qdraw.viewMode)geom.ViewMode;
                    CurShowingGeometry.setViewMode(viewMode);
                    enableLeftBtnRotate();
                    enableTextInRenderedMode();
                    viewModel(CurShowingGeometry, geom.RestZoom, false);
                }
                else
                {
                    Qdraw.viewMode viewMode = (Qdraw.viewMode)geom.ViewMode;
                    CurShowingGeometry.setViewMode(viewMode);
                    enableTextInRenderedMode();
                    disableLeftBtnRotate();
                    viewModel(CurShowingGeometry, geom.RestZoom, false);
                }
                // RestZoom picks the zoom factor, 1.5 when true and 1 when false;
                // handleParentSizeChanged applies the same rule after a resize.
                if (geom.RestZoom)
                {
                    zoom(1.5f);
                }
                else
                {
                    zoom(1f);
                }
            }
            else
            {
                reset();
            }
        }

        /// <summary>
        /// With resetDir true the stored geometry is re-fitted with the reset flag set; otherwise
        /// only the zoom returns to 1. The call does nothing while no model is held.
        /// </summary>
        public void resetZoom(bool resetDir)
        {
            if (m_pGeom == null)
            {
                return;
            }

            if (resetDir == true)
                viewModel(m_pGeom.Geometry, true, false);
            else
                zoom(1f);
        }

        public override void reset()
        {
            if (m_pGeom != null)
            {
                // The geometry is disposed before the reference is dropped, so a disposed model
                // must not be displayed again.
                m_pGeom.Geometry.Dispose();
            }
            m_pGeom = null;
            base.reset();
        }

        public override void handleParentSizeChanged(object sender, EventArgs e)
        {
            base.handleParentSizeChanged(sender, e);
            if (m_pGeom != null)
            {
                if (m_pGeom.RestZoom)
                {
                    zoom(1.5f);
                }
                else
                {
                    zoom(1f);
                }
            }
        }

        /// <summary>
        /// Dereferences m_pGeom without a check, so it is only valid while a model is held, as it
        /// is inside display.
        /// </summary>
        Qdraw.C3dGeometry CurShowingGeometry
        {
            get
            {
                return m_pGeom.Geometry;
            }

        }
    }

    class CGeometryModel
    {
        public Qdraw.C3dGeometry Geometry;
        public bool RestZoom;
        public bool Is3dGeo;
        public int ViewMode;

        public CGeometryModel()
        {
            Geometry = new Qdraw.C3dGeometry();
            // ViewMode is cast to Qdraw.viewMode in display; a new model starts with 0 and a fresh
            // geometry object.
            ViewMode = 0;
        }
    }
}
