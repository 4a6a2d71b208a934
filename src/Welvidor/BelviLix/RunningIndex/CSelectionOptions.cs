/*
 * Holds the settings for a selection as a plain bag of options. It carries a selection range, a
 * pre-selection mode, and optional lists that narrow the selection by level, system, system code,
 * discipline, category, part class and parameter. The constructor sets the range to rtSelect and
 * the mode to Include and leaves the lists null. The properties read and write the fields directly
 * with no copying or checks, so callers share the list instances.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Common;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix.RunningIndex
{
    public class CSelectionOptions
    {
        protected SelectionRange m_range;
        protected PreSelectionMode m_preSelMode;
        protected List<string> m_levels;
        protected List<Int64> m_systems;
        protected List<string> m_systemCodes;
        protected List<int> m_disciplines;
        protected List<int> m_categories;
        protected List<int> m_partClasses;
        /// <summary>
        /// The constructor does not set it, so it starts as false.
        /// </summary>
        protected Boolean m_parameterFilterLogic;
        /// <summary>
        /// Each entry packs an Int64, a string key-value pair and a string. The constructor does
        /// not set it, so it starts as null.
        /// </summary>
        protected List<Tuple<Int64, KeyValuePair<string, string>, string>> m_parameterFilters;

        /// <summary>
        /// The lists start as null rather than empty, so readers must check for null before
        /// iterating.
        /// </summary>
        public CSelectionOptions()
        {
            m_range = SelectionRange.rtSelect;
            m_preSelMode = PreSelectionMode.Include;
            m_levels = null;
            m_systems = null;
            m_systemCodes = null;
            m_disciplines = null;
            m_categories = null;
            m_partClasses = null;
        }

        public SelectionRange range
        {
            get
            {
                SelectionRange ret = m_range;
                return ret;
            }
            set
            {
                m_range = value;
            }
        }

        public PreSelectionMode preSelectionMode
        {
            get
            {
                PreSelectionMode ret = m_preSelMode;
                return ret;
            }
            set
            {
                m_preSelMode = value;
            }
        }

        public List<string> levels
        {
            get
            {
                // The getter returns the stored instance itself, so adding to it changes these
                // options.
                List<string> ret = m_levels;
                return ret;
            }
            set
            {
                m_levels = value;
            }
        }

        public List<Int64> systems
        {
            get
            {
                List<Int64> ret = m_systems;
                return ret;
            }
            set
            {
                m_systems = value;
            }
        }

        public List<string> systemCodes
        {
            get
            {
                List<string> ret = m_systemCodes;
                return ret;
            }
            set
            {
                m_systemCodes = value;
            }
        }

        public List<int> disciplines
        {
            get
            {
                List<int> ret = m_disciplines;
                return ret;
            }
            set
            {
                m_disciplines = value;
            }
        }

        public List<int> categories
        {
            get
            {
                List<int> ret = m_categories;
                return ret;
            }
            set
            {
                m_categories = value;
            }
        }

        public List<int> partClasses
        {
            get
            {
                List<int> ret = m_partClasses;
                return ret;
            }
            set
            {
                m_partClasses = value;
            }
        }

        public bool parameterFilterLogic
        {
            get
            {
                bool ret = m_parameterFilterLogic;
                return ret;
            }
            set
            {
                m_parameterFilterLogic = value;
            }
        }

        public List<Tuple<Int64, KeyValuePair<string, string>, string>> parameterFilters
        {
            get
            {
                List<Tuple<Int64, KeyValuePair<string, string>, string>> ret = m_parameterFilters;
                return ret;
            }
            set
            {
                m_parameterFilters = value;
            }
        }

        /// <summary>
        /// Member order gives the implicit values 0 to 8, starting with rtSelectOne at 0;
        /// reordering the members changes these numbers.
        /// </summary>
        public enum SelectionRange
        {
            rtSelectOne,
            rtSelect,
            rtSelected,
            rtCurrentView,
            rtNetwork,
            rtSelectedLevels,
            rtSelectedSystems,
            rtCurrentProject,
            rtSelectBranch
        }
    }
}
