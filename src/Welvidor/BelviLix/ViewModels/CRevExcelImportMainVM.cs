/*
 * Prepares an imported DataTable for a grid that compares old and new values. createDataColumns
 * renames columns to a safe form, turns each value column into a grid column paired with its
 * new-value twin, and builds a row filter that matches rows where any pair differs. createDataView
 * sorts the table's default view by its third column. The showOnlyChanged setter applies or clears
 * that filter on dataView through setDataViewFilter, so createDataColumns must run before the flag
 * is set. The grid columns, the view and the info strings are read from the base class property
 * store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Windows.Media;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.Text.RegularExpressions;

namespace Welvidor.BelviLix.ViewModels
{
    [global::System.Reflection.DefaultMember("Item")]
    internal class CRevExcelImportMainVM : global::Welvidor.WPFAPI.ViewModels.WindowVM
    {
        List<CRevGridRowVM> m_rows;
        /// <summary>
        /// Built by createDataColumns and reset at the start of each call, for example "([Width]
        /// &lt;&gt; [Width&lt;suffix&gt;]) OR ([Height] &lt;&gt; [Height&lt;suffix&gt;])". It stays
        /// empty when no compared column exists, and then the filter lets every row through.
        /// </summary>
        string m_filterExpression;

        public virtual ObservableCollection<CRevGridColumnVM> columnDefinitions
        {
            get
            {
                var val = PropertyValue<ObservableCollection<CRevGridColumnVM>>("columnDefinitions");
                return (ObservableCollection<CRevGridColumnVM>)val;
            }
        }

        public virtual DataView dataView
        {
            get
            {
                var val = PropertyValue<DataView>("dataView");
                return (DataView)val;
            }
        }

        public virtual string ChangedElemInfo
        {
            get
            {
                var val = PropertyValue<string>("ChangedElemInfo");
                return (string)val;
            }
        }

        public virtual string UnchangedElemInfo
        {
            get
            {
                var val = PropertyValue<string>("UnchangedElemInfo");
                return (string)val;
            }
        }

        public virtual string ErrorInfo
        {
            get
            {
                var val = PropertyValue<string>("ErrorInfo");
                return (string)val;
            }
        }

        /// <summary>
        /// The setter stores the flag and then re-applies the row filter at once, so the view
        /// follows the checkbox without any other call.
        /// </summary>
        public bool showOnlyChanged
        {
            get
            {
                var val = PropertyValue<bool>("showOnlyChanged");
                return bool.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<bool>("showOnlyChanged" , value);
                setDataViewFilter();
            }
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }

        /// <summary>
        /// Builds the grid columns and, as a side effect, renames the table's own columns in place.
        /// For example, columns Id, Key, Name, Width and Width+suffix give a Name column (row
        /// selector) and a Width column, and the filter becomes ([Width] &lt;&gt; [Width+suffix]).
        /// </summary>
        ObservableCollection<CRevGridColumnVM> createDataColumns(DataTable dt)
        {
            DataColumn dtCol = null;
            ObservableCollection<CRevGridColumnVM> columns = null;
            int i = 0;
            IEnumerator ienum = null;
            columns = new ObservableCollection<CRevGridColumnVM>();
            m_filterExpression = string.Empty;
            i = 0;
            string origColumnName = null;
            ienum = dt.Columns.GetEnumerator();
            while (ienum.MoveNext())
            {
                CRevGridColumnVM colVM = null;
                dtCol = (DataColumn)ienum.Current;
                // The first two table columns never appear in the grid.
                if (i <= 1)
                {
                    i = i + 1;
                    continue;
                }

                origColumnName = dtCol.ColumnName;
                // Renaming happens before the suffix test, so new-value columns are also renamed
                // in the table, and the grid and the filter refer to the renamed forms.
                dtCol.ColumnName = replaceInvalidColumnCharactrers(dtCol.ColumnName);

                // New-value columns are skipped without advancing i. They show only as Source2 of
                // their base column, so i counts only the base columns.
                if (dtCol.ColumnName.EndsWith(CRevDataAdapter.newValueColumnSuffix))
                    continue;

                colVM = new CRevGridColumnVM(origColumnName, dtCol.ColumnName, dtCol.ColumnName + CRevDataAdapter.newValueColumnSuffix);
                colVM.CellComparisonHiglight = true;
                columns.Add(colVM);

                // The first base column after the two skipped ones becomes the row selector. It
                // has no second source, no colours and no part in the filter.
                if (i == 2)
                {
                    colVM.Source2 = string.Empty;
                    colVM.Role = AdWindows.GridColumn.ColumnRoleType.RowSelector;
                    i = i + 1;
                    continue;
                }

                System.Windows.Media.Color c = Colors.Cornsilk;
                colVM.CellColor1 = c;
                c = Colors.BlanchedAlmond;
                colVM.CellColor2 = c;

                // Clauses are OR-joined, so a row passes if any single column differs from its new
                // value.
                if (!string.IsNullOrEmpty(m_filterExpression))
                    m_filterExpression += " OR ";

                m_filterExpression += "([" + dtCol.ColumnName + "]" + " <> " + "[" + dtCol.ColumnName + CRevDataAdapter.newValueColumnSuffix + "])";

                i = i + 1;
                continue;
            }
            GC.KeepAlive(this);
            return columns;
        }

        DataView createDataView(DataTable dt)
        {
            DataView dv = null;
            dv = dt.DefaultView;
            // Sorts by table column index 2, the same column that becomes the row selector when it
            // is not a new-value column. A table with fewer than three columns has no such index.
            string sortColumn = dt.Columns[2].ColumnName;
            dv.Sort = sortColumn;
            GC.KeepAlive(this);
            return dv;
        }

        /// <summary>
        /// Replaces every non-word character (anything outside \w) with an underscore, for example
        /// "Width (mm)" becomes "Width__mm_". Names with no match are returned unchanged.
        /// </summary>
        string replaceInvalidColumnCharactrers(string columnName)
        {
            IEnumerator ienum = null;
            StringBuilder sb = null;
            Regex nonwrodRegEx = null;
            MatchCollection mc = null;
            nonwrodRegEx = new Regex(@"\W");
            mc = nonwrodRegEx.Matches(columnName);
            if (mc.Count == 0)
            {
                GC.KeepAlive(this);
                return columnName;
            }

            sb = new StringBuilder(columnName);

            ienum = mc.GetEnumerator();
            while (ienum.MoveNext())
            {
                Match m = (Match)ienum.Current;
                // StringBuilder.Replace swaps every occurrence of the matched text, so repeated
                // matches of the same character are harmless.
                sb.Replace(m.Value, "_");
            }
            GC.KeepAlive(this);
            return sb.ToString();
        }

        /// <summary>
        /// dataView is the table's DefaultView, so the filter also holds for any other binding to
        /// that default view.
        /// </summary>
        void setDataViewFilter()
        {
            if (showOnlyChanged)
                dataView.RowFilter = m_filterExpression;
            else
                dataView.RowFilter = string.Empty;
            GC.KeepAlive(this);
            return;
        }
    }
}
