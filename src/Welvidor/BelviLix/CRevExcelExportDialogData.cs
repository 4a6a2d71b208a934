/*
 * Shared state for an Excel export dialog: the Revit document and UI document, the project levels
 * and the chosen levels, and flags for template categories and selectable element types. The
 * element and category collections are private and have no accessors here. The two level-id
 * properties build a new list from the current level lists each time they are read, so callers
 * receive a snapshot rather than a live view.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;


namespace Welvidor.BelviLix
{
    public class CRevExcelExportDialogData
    {
        private Dictionary<long, Element> m_selectionElems;
        private Dictionary<long, Element> m_viewElems;
        private Dictionary<long, Dictionary<long, Element>> m_selectedLevelElems;
        private Dictionary<long, Element> m_allProjectElems;
        private List<CRevCategory> m_selectionCategories;
        private List<CRevCategory> m_allProjectCategories;
        private List<CRevCategory> m_curentViewCategories;
        private Dictionary<long, List<CRevCategory>> m_levelBasedCatgories;
        private List<Level> m_levels;
        private List<Level> m_selectedLevels;

        #region properties

        public Document document { get; set; }

        public UIDocument uiDocument { get; set; }

        public List<Level> levels
        {
            get { return m_levels; }
            set { m_levels = value; }
        }

        /// <summary>
        /// The ids come out in the same order as selectedLevels, each converted with GetValue. The
        /// foreach throws NullReferenceException if selectedLevels has not been assigned.
        /// </summary>
        public List<Int64> selectedLeveIds
        {
            get {
                var levelIds = new List<Int64>();

                foreach (var level in this.selectedLevels)
                {
                    levelIds.Add(level.Id.GetValue());
                }

                return levelIds;
            }
        }
        /// <summary>
        /// Same conversion as selectedLeveIds but over the levels list, which also must be assigned
        /// before this is read.
        /// </summary>
        public List<Int64> allLeveIds
        {
            get {
                var levelIds = new List<Int64>();

                foreach (var level in this.levels)
                {
                    levelIds.Add(level.Id.GetValue());
                }

                return levelIds;
            }
        }


        public List<Level> selectedLevels
        {
            get { return m_selectedLevels; }
            set { m_selectedLevels = value; }
        }

        /// <summary>
        /// Starts out true, so template categories are used unless a caller turns this off.
        /// </summary>
        public bool useTemplateCategories { get; set; } = true;

        /// <summary>
        /// Element types can be chosen for export as well as instances.
        /// </summary>
        public bool selectableTypes { get; set; }

        #endregion // properties

    }
}
