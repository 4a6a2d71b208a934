using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Revit: Sheet view location acording to another view (Left, Right, Up, Down) and distance.
    /// </summary>
    public class CRevSheetViewData
    {
        /// <summary>
        /// Location
        /// </summary>
        public CRevViewLocation location { get; set; }
        /// <summary>
        /// Old Revit view
        /// </summary>
        public View oldView { get; set; }
        /// <summary>
        /// New Revit view
        /// </summary>
        public View newView { get; set; }
        /// <summary>
        /// Old Schedule Id
        /// </summary>
        public ElementId oldScheduleInstId { get; set; }
        /// <summary>
        /// Old Panel Schedule Id
        /// </summary>
        public ElementId oldPanelScheduleInstId { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="oldView">Old Revit view.</param>
        /// <param name="newView">New Revit view.</param>
        public CRevSheetViewData(View oldView, View newView)
        {
            this.oldView = oldView;
            this.newView = newView;

            // Schedule ids stay null until a schedule instance is linked to this view; null means
            // the view carries no schedule.
            oldScheduleInstId = null;
            oldPanelScheduleInstId = null;
        }
    }

    /// <summary>
    /// Revit: Sheet data.
    /// </summary>
    public class CRevSheetData
    {
        /// <summary>
        /// Sheet number
        /// </summary>
        public string sheetNumber { get; set; }
        /// <summary>
        /// Shhet name
        /// </summary>
        public string sheetName { get; set; }
        /// <summary>
        /// MC Panel Code
        /// </summary>
        public string mcPanelCode { get; set; }
        /// <summary>
        /// Parameter mapping to value Revit string
        /// </summary>
        public Dictionary<ParameterReference, string> parameterValueMapping { get; set; } = null;
        /// <summary>
        /// Views inside a Shhet.
        /// </summary>
        public List<CRevSheetViewData> viewsData { get; set; } = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevSheetData()
        {
            // Only the mapping is created here; viewsData stays null until a caller assigns it.
            parameterValueMapping = new Dictionary<ParameterReference, string>();
        }
    }

    /// <summary>
    /// Revit: Edit sheet data.
    /// </summary>
    public class CRevEditSheetData : CRevSheetData
    {
        /// <summary>
        /// Revit sheet to edit.
        /// </summary>
        public ViewSheet sheet { get; set; }
    }

    /// <summary>
    /// Revit: Sheet set data.
    /// </summary>
    public class CRevSheetSetData
    {
        /// <summary>
        /// Last template sheet
        /// </summary>
        public ViewSheet templateSheet { get; set; }

        /// <summary>
        /// Information about a last template sheet. 
        /// </summary>
        public CRevSheetData templateSheetData { get; set; }

        /// <summary>
        /// New sheets to create.
        /// </summary>
        public List<CRevSheetData> newSheetsData {
            // The getter returns the live list, so callers that add to it change this object
            // directly.
            get
            {
                return m_newSheetsData;
            }
            set
            {
                // Assigning appends to the existing list instead of replacing it, so two
                // assignments of two items each leave four items; assigning null throws.
                m_newSheetsData.AddRange(value);
            }
        }

        /// <summary>
        /// New sheets to create.
        /// </summary>
        protected List<CRevSheetData> m_newSheetsData = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevSheetSetData()
        {
            m_newSheetsData = new List<CRevSheetData>();
        }
    }

    /// <summary>
    /// Revit: Edit sheet set data.
    /// </summary>
    public class CRevEditSheetSetData
    {
        /// <summary>
        /// Edit sheets to edit.
        /// </summary>
        public List<CRevEditSheetData> editSheetsData
        {
            get
            {
                return m_editSheetsData;
            }
            set
            {
                // Assigning appends rather than replaces, as for newSheetsData, so repeated
                // assignment accumulates entries and null throws.
                m_editSheetsData.AddRange(value);
            }
        }

        /// <summary>
        /// Edit sheets to edit.
        /// </summary>
        protected List<CRevEditSheetData> m_editSheetsData = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevEditSheetSetData()
        {
            m_editSheetsData = new List<CRevEditSheetData>();
        }
    }

    /// <summary>
    /// Revit: Sheet number comparer for sorting.
    /// </summary>
    public class CRevSheetNumberComparer : IComparer<ViewSheet>
    {
        /// <summary>
        /// Comparer.
        /// </summary>
        /// <param name="a">Old Revit sheet.</param>
        /// <param name="b">New Revit sheet.</param>
        /// <returns>Returns 1, 0 or -1.</returns>
        public virtual int Compare(ViewSheet a, ViewSheet b)
        {
            // Natural order puts "A2" before "A10", where plain string order would put "A10"
            // first.
            return Welvidor.WPFAPI.Utils.NaturalStringOrderComparer.CompareNatural(a.SheetNumber, b.SheetNumber);
        }
    }

    /// <summary>
    /// Revit: View name comparer for sorting.
    /// </summary>
    public class CRevViewNameComparer : IComparer<View>
    {
        /// <summary>
        /// Comparer.
        /// </summary>
        /// <param name="a">Old Revit view.</param>
        /// <param name="b">New Revit view.</param>
        /// <returns>Returns 1, 0 or -1.</returns>
        public virtual int Compare(View a, View b)
        {
            // Natural order keeps "Level 2" before "Level 10".
            return Welvidor.WPFAPI.Utils.NaturalStringOrderComparer.CompareNatural(a.Name, b.Name);
        }
    }

    /// <summary>
    /// Revit: Editable class for sheet set dialog.
    /// </summary>
    public class CRevSheetSetDialogData : System.IDisposable
    {
        /// <summary>
        /// Parameters reference.
        /// </summary>
        public List<SheetManagerParameterReference> parametersReference { get; set; } = null;

        /// <summary>
        /// Revit document.
        /// </summary>
        public Document document { get; set; } = null;
        /// <summary>
        /// Is sheet manager in edit mode?
        /// </summary>
        public bool isEditMode { get; set; } = false;

        /// <summary>
        /// Revit sheets.
        /// </summary>
        public List<ViewSheet> sheets
        {
            get
            {
                return m_sheets;
            }
        }

        /// <summary>
        /// Revit sheets.
        /// </summary>
        protected List<ViewSheet> m_sheets = null;

        /// <summary>
        /// Revit views.
        /// </summary>
        public List<View> views
        {
            get
            {
                return m_views;
            }
        }

        /// <summary>
        /// Used Revit views.
        /// </summary>
        protected HashSet<ElementId> m_usedViews = null;
        /// <summary>
        /// Revit views by sheets.
        /// </summary>
        protected Dictionary<ElementId, List<View>> m_viewsBySheet = null;
        /// <summary>
        /// Revit sheet ids by views.
        /// </summary>
        protected Dictionary<ElementId, ViewSheet> m_viewIdsOfSheet = null;
        /// <summary>
        /// Revit schedules by sheets.
        /// </summary>
        protected Dictionary<ElementId, List<Element>> m_schedulesOfSheet = null;
        /// <summary>
        /// Revit panel schedules by sheets.
        /// </summary>
        protected Dictionary<ElementId, List<Element>> m_panelSchedulesOfSheet = null;

        /// <summary>
        /// Revit views.
        /// </summary>
        protected List<View> m_views = null;
        /// <summary>
        /// Revit schedule instances.
        /// </summary>
        protected List<Element> m_scheduleSheetInstances = null;

        /// <summary>
        /// Revit schedule instances.
        /// </summary>
        public List<Element> scheduleSheetInstances
        {
            get
            {
                return m_scheduleSheetInstances;
            }
        }

        /// <summary>
        /// Sheet set data.
        /// </summary>
        public CRevSheetSetData sheetSetData { get; set; } = null;
        /// <summary>
        /// Edit sheets set data
        /// </summary>
        public CRevEditSheetSetData editSheetSetData { get; set; } = null;
        /// <summary>
        /// Delete sheets set data
        /// </summary>
        public List<ViewSheet> deletedSheets { get; set; } = null;

        /// <summary>
        /// Settings string.
        /// </summary>
        protected static string sm_settingStr = "MC Sheet Manager Settings";

        /// <summary>
        /// Store a sheet manager settings to Revit document.
        /// </summary>
        /// <param name="parameters">Parameters reference.</param>
        /// <returns>Returns success.</returns>
        public bool saveSettings(List<SheetManagerParameterReference> parameters)
        {
            Transaction t = null;
            DataStorage ds = null;
            CRevElementSettings settings = null;
            string str;
            SheetManagerSettingsDefinition preferences = null;

            // The storage is looked up before any transaction because a lookup does not change the
            // document; it is only created inside the transaction if it is missing.
            ds = ElementIter.DataStorageByName(document, CRevElementSettings.schemaId(), DataStorageNames.SheetManagerSettings);

            preferences = new SheetManagerSettingsDefinition();

            foreach (var p in parameters)
            {
                preferences.ParametersReference.Add(p);
            }
            str = null;
            // An empty or null result skips the write entirely, but the in-memory list below is
            // still replaced and true is returned.
            preferences.SaveToString(out str);
            if (!string.IsNullOrEmpty(str))
            {
                using (t = new Transaction(document))
                {
                    // Creating the DataStorage and writing the value both change the document, so
                    // both must happen inside this started transaction.
                    t.Start("Save settings");
                    if (ds == null)
                    {
                        ds = DataStorageNames.Create(document, DataStorageNames.SheetManagerSettings);
                    }

                    settings = new CRevElementSettings(ds);
                    settings.setValue(sm_settingStr, str);

                    // The value is not committed by the settings object itself; the outer
                    // transaction commit below is what stores it.
                    settings.saveWithoutCommit();

                    if (t.Commit() != TransactionStatus.Committed)
                    {
                        // On a failed commit the method returns before the in-memory list is
                        // updated, so memory keeps matching what the project holds.
                        return false;
                    }
                }
            }

            // parametersReference must already be set; it is refilled in place so anyone holding
            // the same list sees the new values.
            this.parametersReference.Clear();
            this.parametersReference.AddRange(parameters);
            return true;
        }

        /// <summary>
        /// Read sheet manager settings from Revit document.
        /// </summary>
        public void readSettings()
        {
            string str;
            SheetManagerSettingsDefinition preferences = null;
            DataStorage storage = null;
            CRevElementSettings settings = null;

            str = null;

            storage = ElementIter.DataStorageByName(document, CRevElementSettings.schemaId(), DataStorageNames.SheetManagerSettings);

            // A fresh definition is the fallback, so a missing storage or empty value gives an
            // empty parameter list instead of null.
            preferences = new SheetManagerSettingsDefinition();

            if (storage != null)
            {
                settings = new CRevElementSettings(storage);
                str = settings.value(sm_settingStr);

                if (!string.IsNullOrEmpty(str))
                {
                    // The stored string is XML written by SaveToString in saveSettings; both
                    // methods must use the same sm_settingStr key.
                    preferences = SheetManagerSettingsDefinition.FromXmlString<SheetManagerSettingsDefinition>(str);
                }
            }

            // The list is cleared and refilled in place, so parametersReference must be non-null
            // before this is called.
            this.parametersReference.Clear();
            this.parametersReference.AddRange(preferences.ParametersReference);
        }

        /// <summary>
        /// Check the view if it is used in a sheet.
        /// </summary>
        /// <param name="view">Revit view.</param>
        /// <returns>Returns true or false.</returns>
        public bool isViewInSheet(View view)
        {
            // m_usedViews must be filled before this call; a null set throws here.
            if (m_usedViews.Contains(view.Id) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns revit views of the sheet.
        /// </summary>
        /// <param name="sheet">Revit sheet.</param>
        /// <returns>Returns list of Revit view or empty list.</returns>
        public List<View> viewsBySheet(ViewSheet sheet)
        {
            if (m_viewsBySheet.ContainsKey(sheet.Id) == true)
            {
                return m_viewsBySheet[sheet.Id];
            }
            // A new empty list is returned for unknown sheets, so adding to it does not register
            // views for that sheet. For known sheets the stored list itself is returned and edits
            // to it change the cache.
            return new List<View>();
        }

        /// <summary>
        /// Returns revit schedules of the sheet.
        /// </summary>
        /// <param name="sheet">Revit sheet.</param>
        /// <returns>Returns list of Revit view or empty list.</returns>
        public List<Element> schedulesBySheet(ViewSheet sheet)
        {
            if (m_schedulesOfSheet.ContainsKey(sheet.Id) == true)
            {
                return m_schedulesOfSheet[sheet.Id];
            }
            // As for viewsBySheet: an unknown sheet gets a fresh empty list, a known sheet gets
            // the live cached list.
            return new List<Element>();
        }

        /// <summary>
        /// Returns revit panel schedules of the sheet.
        /// </summary>
        /// <param name="sheet">Revit sheet.</param>
        /// <returns>Returns list of Revit view or empty list.</returns>
        public List<Element> panelSchedulesBySheet(ViewSheet sheet)
        {
            if (m_panelSchedulesOfSheet.ContainsKey(sheet.Id) == true)
            {
                return m_panelSchedulesOfSheet[sheet.Id];
            }
            // As for viewsBySheet: an unknown sheet gets a fresh empty list, a known sheet gets
            // the live cached list.
            return new List<Element>();
        }

        #region IDisposable Support
        /// <summary>
        /// Release resources.
        /// </summary>
        private void releaseResources()
        {
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
