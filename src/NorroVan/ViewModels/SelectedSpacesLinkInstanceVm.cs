/*
 * Shows the rooms or spaces of a chosen Revit link in a grid backed by a DataTable, and writes
 * grid edits back to the SpaceModel objects behind the rows. Choosing a link runs through the
 * SelectedItem setter. That setter checks whether the link document path ends in ".ifc.rvt", sets
 * the mode flags to match and rebuilds the columns. Each read of DatasTable builds a fresh table
 * from the filtered datas list, and a ColumnChanged handler copies check, number and name edits to
 * each row's SpaceModel. In IFC mode, columns built from the first element's parameters wait
 * hidden in AllColumns until the add-parameter dialog marks them visible and UpdateColumns moves
 * them into Columns.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI;
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Views;
using NorroVan.Models;
using NorroVan.Models.ViewManager;
using NorroVan.ViewModels.ViewManager;
using NorroVan.Views.ViewManager;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace NorroVan.ViewModels
{
    public class SelectedSpacesLinkInstanceVm<T> : SelectedLinkInstanceVm<T> where T : BaseData
    {
        /// <summary>
        /// Chooses which element type the non-IFC filter in Datas keeps: true keeps Room elements,
        /// false keeps Space elements.
        /// </summary>
        private bool isRoom = true;

        public bool IsRoom
        {
            get { return isRoom; }
            set {
                isRoom= value;
                OnPropertyChanged("IsRoom");
                // DatasTable reads the datas field, not the Datas property, so the list must be
                // filtered again with the new mode before the table is announced as changed;
                // without this the grid would keep showing the previous element type.
                datas = Datas;
                OnPropertyChanged("DatasTable");
            }
        }

        private bool isSpaceTypeEnable = true;

        public bool IsSpaceTypeEnable
        {
            get { return isSpaceTypeEnable; }
            set
            {
                isSpaceTypeEnable = value;
                OnPropertyChanged("IsSpaceTypeEnable");
                
            }
        }

        private bool isShowAddParamBtn = true;

        public bool IsShowAddParamBtn
        {
            get { return isShowAddParamBtn; }
            set
            {
                isShowAddParamBtn = value;
                OnPropertyChanged("IsShowAddParamBtn");
            }
        }

        private bool isSpace;

        public bool IsSpace
        {
            get { return isSpace; }
            set
            {
                isSpace = value;
                OnPropertyChanged("IsSpace");
            }
        }
        /// <summary>
        /// Optional check run by CopyCommand before it closes the window; returning false keeps the
        /// dialog open.
        /// </summary>
        public Predicate<SelectedSpacesLinkInstanceVm<T>> PreCheckRepeat;

        /// <summary>
        /// Switches between IFC mode and normal mode, and a null document takes the normal branch.
        /// For example, a link path ending "Model.IFC.RVT" matches after lowering, so rooms are
        /// turned off, spaces and naming info are forced on and the add-parameter button is shown.
        /// The normal branch only re-enables options and hides the button, leaving IsRoom, IsSpace
        /// and IsUseNamingInfo as they were.
        /// </summary>
        public void UpdateAllEnclosedRegionStatus(Document doc)
        {
            if(doc!=null && doc.PathName.ToLower().EndsWith(".ifc.rvt"))
            {
                IsAllEnclosedRegion = false;
                IsAllEnclosedRegionEnable = false;
                IsUseNamingInfoEnable = false;
                IsRoom = false;
                IsSpaceTypeEnable = false;
                IsSpace = true;

                IsUseNamingInfo = true;

                IsShowAddParamBtn = true;
            }
            else
            {
                IsAllEnclosedRegionEnable = true;
                IsUseNamingInfoEnable = true;
                IsSpaceTypeEnable = true;

                IsShowAddParamBtn = false;
                
            }
        }
        public LinkDataItems<T> SelectedItem
        {
            get
            {
                // On first read this goes through the setter, so choosing the first link also runs
                // the IFC check and builds the columns; with no links there is none to choose.
                if (selectedItem == null && LinkDataItems.Count > 0)
                {
                    SelectedItem = LinkDataItems.FirstOrDefault();
                }
                return selectedItem;
            }

            set
            {
                selectedItem = value;

                // A missing link instance gives a null document here, which selects normal mode.
                var doc = selectedItem.RevitLinkInstance?.GetLinkDocument();
                // The flags must be set before InitColumns, because InitColumns reads
                // isShowAddParamBtn and the Datas filter, which depends on IsRoom.
                UpdateAllEnclosedRegionStatus(doc);

                OnPropertyChanged("SelectedItem");

                InitColumns();
                OnPropertyChanged("DatasTable");
            }
        }

        /// <summary>
        /// Columns holds what the grid shows, while AllColumns holds every column built, including
        /// parameter columns that start hidden.
        /// </summary>
        private ObservableCollection<DataGridColumn> columns;

        public ObservableCollection<DataGridColumn> Columns
        {
            get { return columns; }
            set
            {
                columns = value;
                OnPropertyChanged("Columns");
            }
        }

        /// <summary>
        /// In IFC mode this holds one entry per parameter column, each with a Guid string Id that
        /// serves as both the DataTable column name and the binding path. After InitColumns runs it
        /// is empty rather than null, since DatasTable iterates it.
        /// </summary>
        public List<ViewManagerConlumnInfo> ColumnInfos { get;  set; }
        public List<DataGridColumn> AllColumns { get; set; }


        private DataTable datasTable;

        /// <summary>
        /// Every read builds a new table, so the rows always mirror the current datas list and
        /// column visibility; the previous table and its handler are dropped.
        /// </summary>
        public DataTable DatasTable
        {
            get {
                DataTable dt = new DataTable();
                dt.Columns.Add("IsChecked", typeof(bool));
                dt.Columns.Add("Number", typeof(string));
                dt.Columns.Add("Name", typeof(string));
                dt.Columns.Add("Level", typeof(string));
                dt.Columns.Add("Area", typeof(double));

                // Parameter columns are named by Id rather than by parameter name, so a parameter
                // called "Name" cannot clash with the fixed columns.
                foreach (var item in ColumnInfos)
                {
                  dt.Columns.Add(item.Id);
                }
                // Each row keeps its SpaceModel so that DataTable_ColumnChanged can route edits
                // back to it.
                dt.Columns.Add("SpaceModel", typeof(SpaceModel));

                foreach (SpaceModel item in datas)
                {
                    DataRow newRow = dt.NewRow();
                    newRow["IsChecked"] = item.IsChecked;
                    newRow["Number"] = item.Number;
                    newRow["Name"] = item.Name;
                    newRow["Level"] = item.SelectedLevel?.Name;
                    newRow["Area"] = item.Area;

                    foreach (var col in ColumnInfos)
                    {
                        // Only visible parameter columns get values; hidden ones stay DBNull.
                        if(!col.IsVisible) continue;

                        string paramName = col.Name;
                        var param = item.Element.LookupParameter(paramName);

                        if (param == null) continue;

                        // The formatted value is preferred, and when it is null or empty the raw
                        // string value is stored instead.
                        string paraValue = param.AsValueString();
                        if (string.IsNullOrEmpty(paraValue))
                        {
                            newRow[col.Id] = param.AsString();
                            continue;
                        }

                        newRow[col.Id] = paraValue;

                    }


                    newRow["SpaceModel"] = item;
                    dt.Rows.Add(newRow);
                }

                // The handler is attached after the rows are filled, so loading the table writes
                // nothing back into the models.
                dt.ColumnChanged += DataTable_ColumnChanged;

                // Stored so the IsChecked setter can write into the table the grid is bound to.
                this.datasTable= dt;

                return datasTable;
            }

            set
            {
                datasTable = value;
                OnPropertyChanged("DatasTable");
            }
        }

        /// <summary>
        /// ColumnChanged fires after a cell changes, and ProposedValue carries the new value. Only
        /// the check, number and name columns reach the model; Level, Area and parameter columns
        /// are display only.
        /// </summary>
        private void DataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (e.Row != null)
            {
                if (e.Row["SpaceModel"] is SpaceModel spaceModel)
                {
                    if ("IsChecked".Equals(e.Column.ColumnName))
                    {
                        spaceModel.IsChecked = (bool)e.ProposedValue;
                        return;
                    }

                    if ("Number".Equals(e.Column.ColumnName))
                    {
                        spaceModel.Number = e.ProposedValue as string;
                        return;
                    }


                    if ("Name".Equals(e.Column.ColumnName))
                    {
                        spaceModel.Name = e.ProposedValue as string;
                    }
                }
            }
        }



        /// <summary>
        /// Searches depth first: the dictionary itself, then each merged dictionary in order. It
        /// returns the first dictionary that holds the key, or null when none does.
        /// </summary>
        private ResourceDictionary FindResourceDictionary(ResourceDictionary dictionary, string resourceKey)
        {
            if (dictionary.Contains(resourceKey))
            {
                return dictionary;
            }
            foreach (var mergedDic in dictionary.MergedDictionaries)
            {
                var result = FindResourceDictionary(mergedDic, resourceKey);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        


        /// <summary>
        /// Binds to the DataTable column of the same name. By default the column is read-only,
        /// unsortable and not resizable, and callers turn resizing back on where they want it.
        /// </summary>
        private DataGridTextColumn CreateTextColumn(string columnName)
        {
            DataGridTextColumn textColumn = new DataGridTextColumn();
            textColumn.Binding = new System.Windows.Data.Binding(columnName);
            textColumn.CanUserSort = false;
            textColumn.CanUserResize = false;
            textColumn.IsReadOnly = true;
            return textColumn;
        }

        private void InitColumns()
        {
            AllColumns = new List<DataGridColumn>();
            Columns = new ObservableCollection<DataGridColumn>();
            // The header and cell templates of the check column come from the main window's
            // resources, found through merged dictionaries.
            var dictionary = LinkInstanceStaticData.MainWindow.Resources;

            DataGridTemplateColumn selectColumn = new DataGridTemplateColumn
            {
                Width = 30,
                MaxWidth = 30,
                MinWidth = 30,
                Header = "Check",
                CanUserSort = false,
                IsReadOnly = false,
                HeaderTemplate = FindResourceDictionary(dictionary, "DataGrid_Header_Check")["DataGrid_Header_Check"] as DataTemplate,
                CellTemplate = FindResourceDictionary(dictionary, "DataGrid_Cell_Check")["DataGrid_Cell_Check"] as DataTemplate
            };
            Columns.Add(selectColumn);
            AllColumns.Add(selectColumn);

            DataGridTextColumn numberColumn = CreateTextColumn("Number");
            numberColumn.Header = NorroVanRes.UI_InheritSpaces_Number;
            numberColumn.MinWidth = 60;
            numberColumn.Width = 60;
            numberColumn.CanUserResize = true;
            Columns.Add(numberColumn);
            AllColumns.Add(numberColumn);


            DataGridTextColumn nameColumn = CreateTextColumn("Name");
            nameColumn.Header = NorroVanRes.UI_InheritSpaces_Name;
            nameColumn.MinWidth = 150;
            nameColumn.Width = 200;
            nameColumn.CanUserResize = true;
            Columns.Add(nameColumn);
            AllColumns.Add(nameColumn);

            DataGridTextColumn levelColumn = CreateTextColumn("Level");
            levelColumn.Header = NorroVanRes.UI_InheritSpaces_Level;
            levelColumn.MinWidth = 50;
            levelColumn.Width = 50;
            levelColumn.CanUserResize = true;
            Columns.Add(levelColumn);
            AllColumns.Add(levelColumn);

            // Area is shown only in normal mode, that is, when the add-parameter button is hidden.
            if (!isShowAddParamBtn)
            {
                // ----- 区域
                DataGridTextColumn areaColumn = CreateTextColumn("Area");
                areaColumn.Header = NorroVanRes.UI_InheritSpaces_Area;
                areaColumn.CanUserResize = true;
                Columns.Add(areaColumn);
                AllColumns.Add(areaColumn);
            }

            // Normal mode and an IFC link with no data get no parameter columns. Datas is read
            // through the property here, which also refreshes the datas field used just below.
            if (Datas.Count == 0||!isShowAddParamBtn)
            {
                if(ColumnInfos!=null) { ColumnInfos.Clear(); }
                else {
                    ColumnInfos=new List<ViewManagerConlumnInfo>();
                }
                return;
            }

            var listConInfo = new List<ViewManagerConlumnInfo>();
            List<string> allName = new List<string>();
            // Parameter columns come from the first element only. Checking by definition name
            // keeps one column where the element carries several parameters with the same name.
            var firstFamily = datas.First();
            if (firstFamily != null)
            {
                var eles = firstFamily.Element;
                foreach (Parameter parameter in eles.Parameters)
                {

                    string name = parameter.Definition?.Name;
                    if (name != null && !allName.Contains(name))
                    {
                        allName.Add(name);
                        ViewManagerConlumnInfo item = new ViewManagerConlumnInfo
                        {
                            Id = Guid.NewGuid().ToString(),
                            Name = name,
                            IsCanEdit = true
                        };
                        listConInfo.Add(item);
                    }
                }
            }

            // Sorted by name, with new Guid Ids on every call, so after another link is selected
            // the grid starts again with no parameter columns shown.
            ColumnInfos=listConInfo.OrderBy(x=>x.Name).ToList();

            foreach(var column in ColumnInfos)
            {
                DataGridTextColumn dataGridTextColumn = new DataGridTextColumn();
                dataGridTextColumn.Header= column.Name;
                dataGridTextColumn.Binding = new System.Windows.Data.Binding(column.Id);
                dataGridTextColumn.IsReadOnly = true;

                // Added to AllColumns only, so every parameter column starts hidden until
                // UpdateColumns shows it.
                AllColumns.Add(dataGridTextColumn);

            }
        }

        /// <summary>
        /// Applies visibility to the editable column infos in Index order, matching grid columns to
        /// parameters by header text. A visible column is removed and added again, so visible
        /// columns end up appended after the fixed ones in Index order. For example, index 999 for
        /// "B" and 1000 for "A" shows B, then A.
        /// </summary>
        public void UpdateColumns(List<ViewManagerConlumnInfo> listColumnInfos)
        {
            var listColInfo = listColumnInfos.Where(t => t.IsCanEdit).OrderBy(t => t.Index).ToList();

            Action<List<ViewManagerConlumnInfo>> action = (columnInfos) =>
            {
                foreach (var item in columnInfos)
                {
                    var col = Columns.FirstOrDefault(t => (t.Header?.ToString() ?? "") == item.Name);
                    if (item.IsVisible)
                    {
                        if (col != null)
                        {
                            Columns.Remove(col);
                        }
                        var all_col = AllColumns.FirstOrDefault(t => (t.Header?.ToString() ?? "") == item.Name);
                        if (all_col != null)
                        {
                            Columns.Add(all_col);
                        }
                    }
                    else
                    {
                        if (col != null)
                        {
                            Columns.Remove(col);
                        }
                    }
                }
            };


            action(listColInfo);
        }
        /// <summary>
        /// If the grid selection has as many items as the filtered list, say 10 of 10, all rows are
        /// set through IsChecked. Otherwise, say 3 of 10, only the selected rows are set. In both
        /// cases each write reaches its SpaceModel through DataTable_ColumnChanged.
        /// </summary>
        public override void UpdateMultiCheck(bool bChecked)
        {
            if (SelectedItems?.Count == datas?.Count)
            {
                IsChecked = bChecked;
            }
            else
            {
                foreach (var item in SelectedItems)
                {
                    if (item is DataRowView row)
                    {
                        row["IsChecked"] = bChecked;
                    }
                }
            }
        }
        /// <summary>
        /// A new command is built on each read. It can run only when some item of the selected link
        /// is checked, counting all of the link's data and not only the rows the current filter
        /// shows.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                return new RelayCommand(
                    new Action<object>(
                        param =>
                        {
                            bool can = true;
                            if (PreCheckRepeat != null)
                            {
                                can = PreCheckRepeat(this);
                            }
                            // The dialog closes with a true result only when the command parameter
                            // is the window and PreCheckRepeat did not return false.
                            if (param is Window && can)
                            {
                                ((Window)param).DialogResult=true;
                            }
                        }),

                        new Predicate<object>(
                            (obj) =>
                            {
                                 return SelectedItem.Datas.Any(t => t.IsChecked);
                            }));
            }
        }

        private RelayCommand addParamCommand;

        /// <summary>
        /// Created on first read and cached.
        /// </summary>
        public RelayCommand AddParamCommand
        {
            get
            {
                if (addParamCommand == null)
                {
                    addParamCommand = new RelayCommand(
                        (param) =>
                        {
                            var win = new WinAddParameter();
                            win.Owner = (Window)param;
                            var vm = new AddParameterVm();
                            // listinfo is the ColumnInfos list itself, so the changes below apply
                            // to it in place.
                            var listinfo = ColumnInfos;
                            vm.InitData(listinfo);
                            win.DataContext = vm;
                            var dialog_result = win.ShowDialog();
                            if (dialog_result == true)
                            {
                                // On confirmation every editable column is hidden first. Then each
                                // chosen column is shown and numbered from 999 upward in the
                                // dialog's order, so UpdateColumns places them as chosen. A choice
                                // whose Id is not in the list is skipped.
                                int index = 999;
                                listinfo.ForEach(t => { if(t.IsCanEdit) t.IsVisible = false; });
                                foreach (var item in vm.Datas)
                                {
                                    var data = listinfo.FirstOrDefault(t => t.Id == item.SelectedItem.Id);
                                    if (data != null)
                                    {
                                        data.Index = index++;
                                        data.IsVisible = true;
                                    }                                    
                                }
                                UpdateColumns(ColumnInfos);
                                // Reading DatasTable again fills the newly visible columns, which
                                // the getter leaves empty while they are hidden.
                                OnPropertyChanged("DatasTable");
                            }


                        });
                }

                return addParamCommand;
            }
        }

        private bool isAllEnclosedRegion;

        public bool IsAllEnclosedRegion
        {
            get { return isAllEnclosedRegion; }
            set
            {
                isAllEnclosedRegion = value;
                OnPropertyChanged("IsAllEnclosedRegion");
            }
        }

        private bool isAllEnclosedRegionEnable=true;

        public bool IsAllEnclosedRegionEnable
        {
            get { return isAllEnclosedRegionEnable; }
            set
            {
                isAllEnclosedRegionEnable = value;
                OnPropertyChanged("IsAllEnclosedRegionEnable");
            }
        }

        private bool isUseNamingInfo = true;

        public bool IsUseNamingInfo
        {
            get { return isUseNamingInfo; }
            set
            {
                isUseNamingInfo = value;
                OnPropertyChanged("IsUseNamingInfo");
            }
        }

        private bool isUseNamingInfoEnable = true;

        public bool IsUseNamingInfoEnable
        {
            get { return isUseNamingInfoEnable; }
            set
            {
                isUseNamingInfoEnable = value;
                OnPropertyChanged("IsUseNamingInfoEnable");
            }
        }

        private List<SpaceModel> datas = new List<SpaceModel>();
        /// <summary>
        /// Hides the base Datas. Each read filters the selected link's SpaceModel items again and
        /// stores the result in datas. Items from an IFC model are kept by IsSpaceFromIfcModel, and
        /// others by element type according to IsRoom. The setter ignores its value and only raises
        /// the change.
        /// </summary>
        public new List<SpaceModel> Datas
        {
            get {
                datas = SelectedItem.Datas.OfType<SpaceModel>().Where(t => {

                    if (t.IsFromIfcModel)
                    {
                        return t.IsSpaceFromIfcModel();
                    }

                    return IsRoom ? t.Element is Autodesk.Revit.DB.Architecture.Room : t.Element is Autodesk.Revit.DB.Mechanical.Space;
                }).ToList();
                
                return datas; 
            }

            set
            {
                OnPropertyChanged("Datas");
            }
        }

        /// <summary>
        /// The grid's current selection; UpdateMultiCheck acts only on its DataRowView items.
        /// </summary>
        private IList m_selectedItems = new ArrayList();

        public IList SelectedItems
        {
            get { return m_selectedItems; }
            set
            {
                m_selectedItems = value;
                OnPropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// Reads and writes the selected link's flag. Setting it also writes the value into every
        /// row of the last table built, and each write updates that row's SpaceModel through
        /// DataTable_ColumnChanged.
        /// </summary>
        public bool IsChecked
        {
            get { return SelectedItem.IsChecked; }
            set
            {
                SelectedItem.IsChecked = value;
                if (datas != null)
                {
                    
                    var colname = "IsChecked";
                    for (int i = 0; i < datasTable.Rows.Count; i++)
                    {
                        datasTable.Rows[i][colname] = value;
                    }
                }
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
