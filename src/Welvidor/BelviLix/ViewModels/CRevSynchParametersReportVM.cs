/*
 * Backs a modeless report of a parameter synchronization. It shows one data table through three
 * DataViews (all rows, changed rows and error rows), status texts built from the update counters,
 * and grid column definitions whose check boxes decide which parameters are synchronized.
 * createDataColumns builds the columns and also accumulates the changed-row filter in
 * m_filterExpression, so it has to run before setDataViewFilters applies that filter.
 * isParameterSynchAllowed reads the column check boxes for each parameter, and selecting a row
 * zooms to that row's element.
 */
using System.Collections.ObjectModel;
using System.Data;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.ViewModels
{
    internal class CRevSynchParametersReportVM : ModelessWindowVM
    {
        public RelayCommand checkAllCmd { get; set; }
        public RelayCommand unCheckAllCmd { get; set; }
        public virtual ObservableCollection<CRevGridColumnVM> columnDefinitions { get { return PropertyValue<ObservableCollection<CRevGridColumnVM>>("columnDefinitions"); } }
        public virtual string ChangedElemInfo { get { return PropertyValue<string>("ChangedElemInfo"); } }
        public virtual string UnchangedElemInfo { get { return PropertyValue<string>("UnchangedElemInfo"); } }
        public virtual string ErrorInfo { get { return PropertyValue<string>("ErrorInfo"); } }
        public virtual DataView allElemDataView
        {
            get { return PropertyValue<DataView>("allElemDataView"); }
            set { SetPropertyValue("allElemDataView", value); }
        }
        public virtual DataView changedElemDataView
        {
            get { return PropertyValue<DataView>("changedElemDataView"); }
            set { SetPropertyValue("changedElemDataView", value); }
        }
        public virtual DataView errorDataView
        {
            get { return PropertyValue<DataView>("errorDataView"); }
            set { SetPropertyValue("errorDataView", value); }
        }
        public virtual bool isAcceptEnabled
        {
            get { return PropertyValue<bool>("isAcceptEnabled"); }
            set { SetPropertyValue("isAcceptEnabled", value); }
        }
        /// <summary>
        /// The setter stores the row first and then calls showRowItem, so every selection change in
        /// the grid also zooms to the selected element.
        /// </summary>
        public DataRowView selectedRowData
        {
            get { return PropertyValue<DataRowView>("selectedRowData"); }
            set
            {
                SetPropertyValue("selectedRowData", value);
                showRowItem(value);
            }
        }
        /// <summary>
        /// Builds the expected source column name from the target's identifier string plus
        /// sourceValueColumnSuffix. It returns false only when a column whose Source2 equals that
        /// name is unchecked. Columns with an empty Source2 are skipped, and a parameter with no
        /// matching column is allowed. psd.Target must be a ParameterReference, or the cast throws.
        /// </summary>
        public bool isParameterSynchAllowed(ParameterSynchData psd)
        {
            string sourceColumName;
            ParameterReference parameterReference = (ParameterReference)psd.Target;

            sourceColumName = parameterReference.IdentifierString + CRevSynchParameters.sourceValueColumnSuffix;
            foreach (CRevGridColumnVM columnDefition in columnDefinitions)
            {
                if (string.IsNullOrEmpty(columnDefition.Source2))
                {
                    continue;
                }
                if (!columnDefition.IsChecked && columnDefition.Source2 == sourceColumName)
                {
                    return false;
                }
            }
            return true;
        }
        protected ObservableCollection<CRevGridColumnVM> createDataColumns()
        {
            ObservableCollection<CRevGridColumnVM> columnDefinitions = null;
            columnDefinitions = new ObservableCollection<CRevGridColumnVM>();
            CRevGridColumnVM elementNameColumn = new CRevGridColumnVM(CRevString.localStr(66068, "Name"), "elementName");
            elementNameColumn.Role = AdWindows.GridColumn.ColumnRoleType.RowSelector;
            elementNameColumn.CellColor1 = System.Windows.Media.Colors.LightGreen;
            elementNameColumn.CellColor2 = System.Windows.Media.Colors.SkyBlue;
            columnDefinitions.Add(elementNameColumn);

            CRevGridColumnVM imageColumn = new CRevGridColumnVM(CRevString.localStr(42334, "Preview"), "synch_param_image");
            imageColumn.Role = AdWindows.GridColumn.ColumnRoleType.RowSelector;
            imageColumn.CellColor1 = System.Windows.Media.Colors.White;
            imageColumn.CellColor2 = System.Windows.Media.Colors.White;
            imageColumn.UseImageTemplate = true;
            columnDefinitions.Add(imageColumn);

            CRevGridColumnVM column = new CRevGridColumnVM(CRevString.localStr(62740, "Description"), "synch_param_description");
            column.Role = AdWindows.GridColumn.ColumnRoleType.RowSelector;
            column.CellColor1 = System.Windows.Media.Colors.White;
            column.CellColor2 = System.Windows.Media.Colors.White;
            columnDefinitions.Add(column);

            // Table columns from index 7 onward are read in pairs (i, i+1), and each pair becomes
            // one grid column. For example, with 12 table columns the pairs are (7,8) and (9,10),
            // and at i=11 there is no partner, so the loop breaks.
            for (int i = 7; i < m_dataTable.Columns.Count; i = i + 2)
            {
                if (i+1 >= m_dataTable.Columns.Count)
                {
                    break;
                }
                DataColumn dataColumn = m_dataTable.Columns[i];
                DataColumn referenceDataColumn = m_dataTable.Columns[i + 1];
                column = new CRevGridColumnVM(dataColumn.Caption, dataColumn.ColumnName, referenceDataColumn.ColumnName);
                column.CellColor1 = System.Windows.Media.Colors.Cornsilk;
                column.CellColor2 = System.Windows.Media.Colors.BlanchedAlmond;
                column.IsChecked = true;
                columnDefinitions.Add(column);

                // Appends one clause per pair, joined by OR. A row matches when the two values
                // differ, with nulls compared as empty strings, and its error cell is empty, so
                // error rows never count as changed.
                if (!string.IsNullOrEmpty(m_filterExpression))
                {
                    m_filterExpression += " OR ";
                }
                m_filterExpression += "(Isnull([" + dataColumn.ColumnName + "], '')" + " <> " + "IsNull([" + referenceDataColumn.ColumnName + "],'')) AND Isnull(error, '') = ''";
            }

            // The error column is added at most once: only if some row HasErrors, and the break
            // stops the scan at the first such row.
            foreach (DataRow dt in m_dataTable.Rows)
            {
                if (dt.HasErrors)
                {
                    CRevGridColumnVM errorColumn = new CRevGridColumnVM(CRevString.localStr(66032, "Errors"), "error");
                    errorColumn.Role = AdWindows.GridColumn.ColumnRoleType.RowSelector;
                    errorColumn.CellColor1 = System.Windows.Media.Colors.Cornsilk;
                    errorColumn.CellColor2 = System.Windows.Media.Colors.Cornsilk;
                    columnDefinitions.Add(errorColumn);
                    break;
                }
            }
            return columnDefinitions;
        }
        /// <summary>
        /// errorDataView, allElemDataView and changedElemDataView must already be set. The changed
        /// view uses the expression accumulated by createDataColumns.
        /// </summary>
        protected void setDataViewFilters()
        {
            errorDataView.RowFilter = "Isnull(error,'') <> ''";
            allElemDataView.RowFilter = string.Empty;
            changedElemDataView.RowFilter = m_filterExpression;
        }
        /// <summary>
        /// Each text is a localized label, a space and the counter taken from m_synchInfo. For
        /// example, changedCount 3 gives "Changed elements: 3" with the default label.
        /// </summary>
        protected void updateStatusField()
        {
            string infoText = null;
            infoText = CRevString.localStr(33608, "Changed elements:");
            int changedCount = m_synchInfo.changedCount;
            infoText += " " + changedCount.ToString();
            SetPropertyValue("ChangedElemInfo", infoText);

            infoText = CRevString.localStr(33610, "Unchanged elements:");
            int unChangedCount = m_synchInfo.unChangedCount;
            infoText += " " + unChangedCount.ToString();
            SetPropertyValue("UnchangedElemInfo", infoText);

            infoText = CRevString.localStr(33612, "Errors:");
            int errorCount = m_synchInfo.errorCount;
            infoText += " " + errorCount.ToString();
            SetPropertyValue("ErrorInfo", infoText);
        }
        /// <summary>
        /// Sets every column, including the fixed ones. Only columns with a Source2 value affect
        /// isParameterSynchAllowed.
        /// </summary>
        protected void checkAll(object obj)
        {
            foreach(CRevGridColumnVM columnVM in columnDefinitions)
            {
                columnVM.IsChecked = true;
            }
        }
        protected void unCheckAll(object obj)
        {
            foreach (CRevGridColumnVM columnVM in columnDefinitions)
            {
                columnVM.IsChecked = false;
            }
        }  
        /// <summary>
        /// Reads the row's "elem" cell as an Element and zooms only when it is non-null and still
        /// valid. The second argument is passed as true.
        /// </summary>
        protected void showRowItem(DataRowView value)
        {
            if (value == null)
            {
                return;
            }
            Autodesk.Revit.DB.Element currElem = (Autodesk.Revit.DB.Element)value["elem"];
            if (currElem != null && currElem.IsValidObject)
            {
                CRevZoomManager.showElementsAndChangeDocumentOnDemand(currElem, true);
            }
        }
        /// <summary>
        /// Supplies the changed, unchanged and error counters shown by updateStatusField.
        /// </summary>
        private CRevSynchDataUpdateInfo m_synchInfo;
        /// <summary>
        /// Table whose columns from index 7 are read in pairs to build the parameter columns, and
        /// whose rows are checked for errors.
        /// </summary>
        private DataTable m_dataTable;
        /// <summary>
        /// Changed-row filter built while creating columns. It is appended to and never cleared
        /// here.
        /// </summary>
        private string m_filterExpression;
    }
}
