/*
 * Shows the result of an electrical data import. The constructor copies the update table and
 * derives grid column definitions and filter expressions from its column layout. It also builds a
 * panel list, plus sublists of panels with missing and with changed elements. Setting Panels
 * selects its first panel, selecting a panel rebuilds the DataView row filter, and the two
 * checkboxes swap the panel list and narrow the filter. The view and the link column name must
 * exist before Panels is first set, since that set already applies a filter.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Linq.Expressions;

namespace Welvidor.BelviLix.ViewModels
{
    class ElectricalImportVM : WindowVM
    {
        #region Public Properties
        public string ChangedElemInfo
        {
            get { return PropertyValue(() => ChangedElemInfo); }
            set { SetPropertyValue(() => ChangedElemInfo, value); }
        }

        public string UnchangedElemInfo
        {
            get { return PropertyValue(() => UnchangedElemInfo); }
            set { SetPropertyValue(() => UnchangedElemInfo, value); }
        }

        public string ErrorInfo
        {
            get { return PropertyValue(() => ErrorInfo); }
            set { SetPropertyValue(() => ErrorInfo, value); }
        }

        public bool ShowOnlyChanged
        {
            get { return PropertyValue(() => ShowOnlyChanged); }
            // Both checkbox setters store the value before filtering, because the filter methods
            // read the current flags.
            set { SetPropertyValue(() => ShowOnlyChanged, value); PanelListFilterForChangedElems(); }
        }

        public bool ShowMissingElements
        {
            get { return PropertyValue(() => ShowMissingElements); }
            set { SetPropertyValue(() => ShowMissingElements, value); PanelListFilterForMissingElems(); }
        }

        public List<SimpleItemVM> Panels
        {
            get { return PropertyValue(() => Panels); }
            set { SetPropertyValue(() => Panels, value); SetSelectedPanel(); }
        }

        public SimpleItemVM SelectedPanel
        {
            get { return PropertyValue(() => SelectedPanel); }
            set { SetPropertyValue(() => SelectedPanel, value); SetFilter(); }
        }

        public ObservableCollection<CRevGridColumnVM> columnDefinitions
        {
            get { return PropertyValue(() => columnDefinitions); }
            set { SetPropertyValue(() => columnDefinitions, value); }
        }


        public DataView PanelDataView
        {
            get { return PropertyValue(() => PanelDataView); }
            set { SetPropertyValue(() => PanelDataView, value); }
        }

        public RelayCommand OkCommand
        {
            get;
            private set;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// CreateDataColumns builds these filter fragments and SetFilter combines them; the changed
        /// fragment stays empty when no compared columns exist.
        /// </summary>
        private string m_filterExpressionToShowOnlyChangedElem;
        private string m_filterExpressionToShowOnlyMissingElem;
        private string m_filterExpressionOnlyToShowItemsInSelectedPanel;
        private string m_columnNameToLinkSelectedPanelAndDataview;
        /// <summary>
        /// CreatePanelList fills these lists and the checkbox handlers assign them whole to Panels,
        /// so Panels refers to one of them.
        /// </summary>
        private List<SimpleItemVM> m_allPanels;
        private List<SimpleItemVM> m_panelsForMissingElems;
        private List<SimpleItemVM> m_panelsForChangedElems;
        #endregion

        #region Construction
        public ElectricalImportVM(Dictionary<string, SimpleItemVM> panelList, CRevDataUpdateInfo panelsInfo)
        {
            UnchangedElemInfo = string.Format(CRevString.localStr(25144, "Unchanged elements: {0}"), panelsInfo.unChangedElements);
            ChangedElemInfo = string.Format(CRevString.localStr(25140, "Changed elements: {0}"), panelsInfo.changedElements);
            ErrorInfo = string.Format(CRevString.localStr(25142, "Errors: {0}"), panelsInfo.errors);

            // Working on a copy means the column renaming in CreateDataColumns does not alter
            // panelsInfo's own table.
            System.Data.DataTable tb = panelsInfo.updateInfoTable.Copy();
            ObservableCollection<CRevGridColumnVM> columns = CreateDataColumns(tb);
            PanelDataView = CreateDataView(tb);
            columnDefinitions = columns;
            // Must come last: the Panels setter selects a panel, and SetFilter then needs
            // PanelDataView and the link column name set above.
            Panels = CreatePanelList(panelList);


            Action<object> okCmd = OkCmdExecute;
            Predicate<object> canOk = CanOkCmdExecute;
            OkCommand = new RelayCommand(okCmd, canOk);
        }
        #endregion

        #region Private Methods
        private DataView CreateDataView(System.Data.DataTable dt)
        {
            System.Data.DataView view = dt.DefaultView;
            return view;
        }

        private List<SimpleItemVM> CreatePanelList(Dictionary<string, SimpleItemVM> panelList)
        {
            m_allPanels = new List<SimpleItemVM>();
            m_panelsForMissingElems = new List<SimpleItemVM>();
            m_panelsForChangedElems = new List<SimpleItemVM>();

            foreach (KeyValuePair<string, SimpleItemVM> pair in panelList)
            {
                SimpleItemVM panel = pair.Value;
                m_allPanels.Add(panel);
                // Roles 0, 3 and 4 count as having missing elements, and roles 2 and 4 as having
                // changed ones, so a role 4 panel appears in both lists; any other role appears
                // only in the full list.
                if ((panel.Role == 0) || (panel.Role == 3) || (panel.Role == 4))
                {
                    m_panelsForMissingElems.Add(panel);

                }

                if ((panel.Role == 2) || (panel.Role == 4))
                {
                    m_panelsForChangedElems.Add(panel);
                }

            }

            return m_allPanels;
        }


        /// <summary>
        /// The first four table columns produce no grid column: the third holds the panel id used
        /// for filtering, and the fourth gives the missing-element test, a value of 0. Later
        /// columns are renamed, and each one not ending with the new-value suffix becomes a grid
        /// column paired with its suffixed partner. The first such column gets role 1 and no
        /// partner. Each later one is highlighted and adds an old-versus-new test, so Power adds
        /// ([Power] &lt;&gt; [Power plus suffix]), joined to the others with OR.
        /// </summary>
        private ObservableCollection<CRevGridColumnVM> CreateDataColumns(System.Data.DataTable dt)
        {
            ObservableCollection<CRevGridColumnVM> columns = new ObservableCollection<CRevGridColumnVM>();
            m_filterExpressionToShowOnlyChangedElem = string.Empty;

            int count = 0;

            foreach (System.Data.DataColumn column in dt.Columns)
            {
                if (count <= 3)
                {
                    if (count == 2)
                    {
                        m_columnNameToLinkSelectedPanelAndDataview = column.ColumnName;
                    }

                    if (count == 3)
                    {
                        m_filterExpressionToShowOnlyMissingElem = "([" + column.ColumnName + "] = 0)";
                    }
                    count++;
                }
                else
                {
                    string originalColumnName = column.ColumnName;
                    column.ColumnName = replaceInvalidColumnCharactrers(column.ColumnName);
                    if (!column.ColumnName.EndsWith(CRevDataAdapter.newValueColumnSuffix))
                    {
                        CRevGridColumnVM columnVm = new CRevGridColumnVM(originalColumnName, column.ColumnName, column.ColumnName + CRevDataAdapter.newValueColumnSuffix);
                        columnVm.CellComparisonHiglight = true;
                        columns.Add(columnVm);
                        // count is 4 only for the first unsuffixed column past the hidden ones,
                        // since it rises with each such column.
                        if (count <= 4)
                        {
                            columnVm.Source2 = string.Empty;
                            columnVm.Role = (AdWindows.GridColumn.ColumnRoleType)1;
                            count++;
                        }
                        else
                        {
                            columnVm.CellColor1 = Colors.Cornsilk;
                            columnVm.CellColor2 = Colors.BlanchedAlmond;

                            if (!string.IsNullOrEmpty(m_filterExpressionToShowOnlyChangedElem))
                            {
                                m_filterExpressionToShowOnlyChangedElem += " OR ";
                            }

                            m_filterExpressionToShowOnlyChangedElem += "(" + "[" + column.ColumnName + "]" + " <> " + "[" + column.ColumnName + CRevDataAdapter.newValueColumnSuffix + "]" + ")";
                            count++;
                        }
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// \W matches every character that is not a letter, digit or underscore, and each match's
        /// text is replaced everywhere with an underscore; for example Power (W) becomes Power__W_.
        /// </summary>
        private string replaceInvalidColumnCharactrers(string columnName)
        {
            Regex regex = new Regex(@"\W");
            MatchCollection matches = regex.Matches(columnName);

            if (matches.Count == 0)
            {
                return columnName;
            }

            StringBuilder sb = new StringBuilder(columnName);
            foreach (Match m in matches)
            {
                sb.Replace(m.Value, "_");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Keeps the two checkboxes exclusive. Setting ShowOnlyChanged true clears
        /// ShowMissingElements, whose handler then does nothing because ShowOnlyChanged is already
        /// true, and the changed-panel list is shown. Clearing it restores all panels only if the
        /// other box is also clear.
        /// </summary>
        private void PanelListFilterForChangedElems()
        {
            if (ShowOnlyChanged)
            {
                ShowMissingElements = false;
                Panels = m_panelsForChangedElems;
            }
            else
            {
                if (!ShowMissingElements)
                {
                    Panels = m_allPanels;
                }

            }
        }

        /// <summary>
        /// Mirror of PanelListFilterForChangedElems for the missing-element list.
        /// </summary>
        private void PanelListFilterForMissingElems()
        {
            if (ShowMissingElements)
            {
                ShowOnlyChanged = false;
                Panels = m_panelsForMissingElems;
            }
            else
            {
                if (!ShowOnlyChanged)
                {
                    Panels = m_allPanels;
                }


            }

        }

        /// <summary>
        /// Both paths end in SetFilter: a non-empty list selects its first panel through the
        /// SelectedPanel setter, and an empty one filters with no selection.
        /// </summary>
        private void SetSelectedPanel()
        {
            if (Panels.Count > 0)
            {
                SelectedPanel = Panels[0];
            }
            else
            {
                SetFilter();
            }
        }

        /// <summary>
        /// Starts from the panel match and adds at most one more condition, with missing elements
        /// taking precedence over changed ones. For a selected panel with Id 12 and missing shown,
        /// the result is (link = 12) AND ([fourth column] = 0).
        /// </summary>
        private void SetFilter()
        {
            PanelDataView.RowFilter = string.Empty;
            if (SelectedPanel == null)
            {
                // With no panel selected, only rows whose link column is 0 match.
                m_filterExpressionOnlyToShowItemsInSelectedPanel = "(" + m_columnNameToLinkSelectedPanelAndDataview + " = 0)";
            }
            else
            {
                m_filterExpressionOnlyToShowItemsInSelectedPanel = "(" + m_columnNameToLinkSelectedPanelAndDataview + " = " + SelectedPanel.Id.ToString() + ")";
            }

            string filterExpression = m_filterExpressionOnlyToShowItemsInSelectedPanel;
            if (ShowMissingElements)
            {
                filterExpression += " AND " + m_filterExpressionToShowOnlyMissingElem;
            }
            else if (ShowOnlyChanged && !string.IsNullOrEmpty(m_filterExpressionToShowOnlyChangedElem))
            {
                filterExpression += " AND " + "(" + m_filterExpressionToShowOnlyChangedElem + ")";
            }

            PanelDataView.RowFilter = filterExpression;
        }

        private void OkCmdExecute(object param)
        {

        }

        private bool CanOkCmdExecute(object param)
        {
            return true;
        }
        #endregion
    }

}
