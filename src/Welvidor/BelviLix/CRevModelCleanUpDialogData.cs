/*
 * Holds a Revit model together with lists of its views, sheets, schedules, legends and link types.
 * init opens the model at the given path, or reuses the active document when the two paths match.
 * It then sorts the model's views and link types into those lists. A model opened from file here
 * is closed without saving when init runs again or on Dispose, while the active document is left
 * open. The categories list is only set and read through its property.
 */
using System;
using System.Windows;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;


namespace Welvidor.BelviLix
{
    internal class CRevModelCleanUpDialogData : IDisposable
    {
        private Document m_document;
        private String m_souceDocPath;
        private List<View> m_views;
        private List<View> m_sheets;
        private List<ElementType> m_links;
        private List<View> m_schedules;
        private List<View> m_legends;
        private List<string> m_cats;
        private UIApplication m_revitUIApp;

        /// <summary>
        /// Closes without saving only when the held document's path differs from the active
        /// document's, so a document that init reused from the active UI is never closed here.
        /// </summary>
        private void cleanDocument()
        {
            if (m_document != null && !m_revitUIApp.ActiveUIDocument.Document.PathName.Equals(m_document.PathName))
            {
                m_document.Close(false);
            }
        }

        public Document document
        {
            get { return m_document; }
            set { m_document = value; }
        }

        public List<Autodesk.Revit.DB.View> views
        {
            get { return m_views; }
            set { m_views = value; }
        }

        public List<View> sheets
        {
            get { return m_sheets; }
            set { m_sheets = value; }
        }

        public List<ElementType> links
        {
            get { return m_links; }
            set { m_links = value; }
        }

        public List<View> schedules
        {
            get { return m_schedules; }
            set { m_schedules = value; }
        }

        public List<View> legeneds
        {
            get { return m_legends; }
            set { m_legends = value; }
        }

        /// <summary>
        /// Opens the source model (the active one when the paths match) and lists its views,
        /// sheets, links, schedules and legends; false when it cannot be opened.
        /// </summary>
        public bool init(string sourceDocPath)
        {
            // Runs before the path, lists and document are replaced, so a model opened by an
            // earlier init call is closed instead of being left open.
            cleanDocument();
            m_souceDocPath = sourceDocPath;
            m_views = new List<View>();
            m_sheets = new List<View>();
            m_links = new List<ElementType>();
            m_schedules = new List<View>();
            m_legends = new List<View>();
            try
            {
                Document activeDoc = m_revitUIApp.ActiveUIDocument.Document;
                // Equal paths reuse the active document rather than opening the same file a second
                // time.
                m_document = activeDoc.PathName.Equals(sourceDocPath) ? activeDoc : m_revitUIApp.Application.OpenDocumentFile(sourceDocPath);
            }
            catch (Exception)
            {
                // A failed open leaves no document and empty lists, and the caller gets false.
                m_document = null;
                return false;
            }
            if (m_document == null)
            {
                return false;
            }
            foreach (Element elem in new FilteredElementCollector(m_document).OfClass(typeof(View)))
            {
                View view = (View)elem;
                // Sheets and schedules are matched by class before the legend check on ViewType,
                // and every view that matches none of these goes into views.
                if (view is ViewSheet)
                    m_sheets.Add(view);
                else if (view is ViewSchedule)
                    m_schedules.Add(view);
                else if (view.ViewType == ViewType.Legend)
                    m_legends.Add(view);
                else
                    m_views.Add(view);
            }
            // Of all element types, only CAD link, point cloud and Revit link types are kept as
            // links.
            foreach (Element elem in new FilteredElementCollector(m_document).WhereElementIsElementType())
            {
                if (elem is CADLinkType || elem is PointCloudType || elem is RevitLinkType)
                    m_links.Add((ElementType)elem);
            }
            return true;
        }

        public List<string> categories
        {
            get { return m_cats; }
            set { m_cats = value; }
        }

        public string souceDocPath
        {
            get { return m_souceDocPath; }
            set { m_souceDocPath = value; }
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Goes through cleanDocument, so only a model opened from file is closed and the
                // active document stays open.
                cleanDocument();
            }
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
