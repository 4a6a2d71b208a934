using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevPreviewControl
    {
        /// <summary>
        /// The Revit view that the preview shows a copy of (the user's choice in the view
        /// selector, or the view set by setCurrentView).
        /// </summary>
        private ElementId m_sourceViewId;

        /// <summary>
        /// Shows the view in the preview. Needs an open transaction (the preview view is created).
        /// </summary>
        public void setCurrentView(ElementId viewId)
        {
            m_sourceViewId = viewId;
            createNewPreviewView(false);
        }

        /// <summary>
        /// The view selector's choice changed: the chosen view is shown in the preview. Needs an
        /// open transaction.
        /// </summary>
        public void onViewChanged(object sender, EventArgs e)
        {
            if (m_controlVM != null && m_controlVM.SelectedViewId != 0)
                m_sourceViewId = ElemId.Create(m_controlVM.SelectedViewId);
            createNewPreviewView(false);
        }

        /// <summary>
        /// Makes (once per source view) the temporary copy of the source view, cuts it with the
        /// section box around the section box elements, and puts a new preview control of it into
        /// the host.
        /// </summary>
        private void createNewPreviewView(bool verticalPreview)
        {
            View source = null;
            if (m_sourceViewId != null)
                source = m_doc.GetElement(m_sourceViewId) as View;
            if (source == null)
                source = m_doc.ActiveView;

            ElementId previewViewId = null;
            if (source != null)
            {
                if (!m_tempViews.TryGetValue(source.Id, out previewViewId) || previewViewId == null || m_doc.GetElement(previewViewId) == null)
                {
                    previewViewId = source.Duplicate(ViewDuplicateOption.Duplicate);
                    m_tempViews[source.Id] = previewViewId;
                }
                View3D view3D = m_doc.GetElement(previewViewId) as View3D;
                BoundingBoxXYZ box = sectionBox();
                if (view3D != null && box != null)
                    view3D.SetSectionBox(box);
            }
            m_currentPreviewViewId = previewViewId;

            deletePreviewControl();
            m_previewCtrl = new PreviewControl(m_doc, previewViewId ?? ElementId.InvalidElementId);
            if (m_host != null)
                m_host.SetUserControl(m_previewCtrl);
            startDelayedPreviewLoaded();
        }

        /// <summary>
        /// The box around the section box elements, widened on every side by toleranceOffset (mm);
        /// null when there are no such elements.
        /// </summary>
        private BoundingBoxXYZ sectionBox()
        {
            XYZ min = null;
            XYZ max = null;
            foreach (Element element in sectionBoxElements)
            {
                BoundingBoxXYZ box = element?.get_BoundingBox(null);
                if (box == null)
                    continue;
                min = min == null ? box.Min : new XYZ(Math.Min(min.X, box.Min.X), Math.Min(min.Y, box.Min.Y), Math.Min(min.Z, box.Min.Z));
                max = max == null ? box.Max : new XYZ(Math.Max(max.X, box.Max.X), Math.Max(max.Y, box.Max.Y), Math.Max(max.Z, box.Max.Z));
            }
            if (min == null)
                return null;
            double offset = UnitUtils.ConvertToInternalUnits(toleranceOffset, UnitTypeId.Millimeters);
            XYZ widen = new XYZ(offset, offset, offset);
            return new BoundingBoxXYZ { Min = min - widen, Max = max + widen };
        }

        /// <summary>
        /// Raises delayedPreviewLoaded: at once when no timeout is set, else on the preview's
        /// thread once the control is loaded or the timeout has passed (checked every 50 ms).
        /// </summary>
        private void startDelayedPreviewLoaded()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer.Dispose();
                m_timer = null;
            }
            if (delayedPreviewLoadedTimeOut_ms < 1)
            {
                delayedPreviewLoaded?.Invoke(this, EventArgs.Empty);
                return;
            }
            DateTime started = DateTime.Now;
            PreviewControl control = m_previewCtrl;
            m_timer = new System.Timers.Timer(50);
            m_timer.Elapsed += (sender, e) =>
            {
                if (!isLoaded() && (DateTime.Now - started).TotalMilliseconds < delayedPreviewLoadedTimeOut_ms)
                    return;
                ((System.Timers.Timer)sender).Stop();
                control.Dispatcher.BeginInvoke(new Action(() => delayedPreviewLoaded?.Invoke(this, EventArgs.Empty)));
            };
            m_timer.Start();
        }
    }
}
