/*
 * Builds the view model for a dialog that compares Revit MEP space values with imported values,
 * lists the problems it finds, and lets the user pair unmatched spaces with unmatched imported
 * entries. On construction it copies each model entry into one DataTable: InitData sets the schema
 * and DataToTable fills the rows. InitColumns builds the grid column lists from the model's change
 * flags, and SetDataTableToUI puts five filtered DataViews over the table. Selecting a row zooms
 * to its Revit element unless the isShowRowEnabled gate is off, which it is during construction
 * and rebuilds. A mapping goes through the model, and then the table, columns and views are
 * cleared and refilled in the same order as the constructor uses; the two unmatched lists can also
 * be sorted by header clicks and exported as a semicolon-separated CSV file.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Media;

using Microsoft.Win32;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// The bound properties below read and write through WindowVM's PropertyValue and
  /// SetPropertyValue. When data is rebuilt, the column lists, views and counts are all replaced
  /// rather than edited in place.
  /// </summary>
  public class SpaceParameterUpdateVM : WindowVM
  {
    /// <summary>
    /// Supplies every entry and performs the mapping; the order of AllSpaces sets the row indices
    /// stored in the table.
    /// </summary>
    private SpaceParameterUpdateModel model;
    /// <summary>
    /// selectedSpace and selectedRoom mirror the two mapping-list selections and are what MapField
    /// reads. They are set only through the SelectedMapSpaceRowData and SelectedMapRoomRowData
    /// setters.
    /// </summary>
    private DataRowView selectedSpace = null;
    private DataRowView selectedRoom = null;
    /// <summary>
    /// The single table behind every DataView here; InitData fixes its schema once and DataToTable
    /// refills its rows.
    /// </summary>
    private DataTable elemDataVar;
    private SpaceChangeColumns neededColumns;
    /// <summary>
    /// Gate for zooming in ShowRowItem. It stays false while rows and selections are being built,
    /// so selection changes in that time do not move the Revit view.
    /// </summary>
    private bool isShowRowEnabled = false;
    /// <summary>
    /// Sort expressions for the two mapping views, such as "spaceName" or "spaceName DESC"; null
    /// leaves a view in table order. They are kept here so SetSort can reapply them to newly
    /// created views.
    /// </summary>
    string spaceSortColumn = null;
    string roomSortColumn = null;

    /// <summary>
    /// The order matters: InitData must create the table before DataToTable fills it, and
    /// SetDataTableToUI must run after both because it builds views over the filled rows and counts
    /// them. Tab visibility is set after SetDataTableToUI because that method marks both tabs
    /// visible.
    /// </summary>
    public SpaceParameterUpdateVM(SpaceParameterUpdateModel model)
    {
      this.model = model;
      IsAcceptEnabled = true;
      isShowRowEnabled = false;
      CheckAllCmd = new RelayCommand(this.CheckAll);
      UncheckAllCmd = new RelayCommand(this.UnCheckAll);
      MapFieldCmd = new RelayCommand(this.MapField);
      ExportListsCmd = new RelayCommand(this.ExportLists);

      InitData();
      InitColumns();
      DataToTable();
      SetDataTableToUI();

      if (this.model.IsGUIDControlled)
      {
        MappingTabVisible = "Collapsed";
      }
      else
      {
        ErrorTabVisible = "Collapsed";
      }
      // With errors the dialog opens on the tab left visible: the error tab (index 1) when mapping
      // is hidden, else the mapping tab (index 2) that follows it.
      if (ErrorDataView.Count > 0)
      {
        if (!this.model.IsGUIDControlled)
        {
          SelectedTab = 2;
        }
        else
        {
          SelectedTab = 1;
        }
      }
      else
      {
        SelectedTab = 0;
      }
      // Preselects the first unmatched space and the first unmatched imported entry so MapField
      // can run at once. These setters only record the selection and do not zoom.
      if (ErrorMapSpaceDataView.Count > 0)
      {
        SelectedMapSpaceRowData = ErrorMapSpaceDataView[0];
      }
      if (ErrorMapRoomDataView.Count > 0)
      {
        SelectedMapRoomRowData = ErrorMapRoomDataView[0];
      }
      // Zooming on selection is allowed only from here on.
      isShowRowEnabled = true;
    }

    /// <summary>
    /// Creates new views rather than reusing the old ones, so the bound grids pick up the rebuilt
    /// rows, and then reapplies any saved sort.
    /// </summary>
    private void SetDataTableToUI()
    {
      ChangedElemDataView = new DataView(elemDataVar);
      ErrorDataView = new DataView(elemDataVar);
      ErrorMapRoomDataView = new DataView(elemDataVar);
      ErrorMapSpaceDataView = new DataView(elemDataVar);
      AllElemDataView = new DataView(elemDataVar);


      // Changed rows have changes true and a DBNull error; error rows have any non-null error. The
      // mapping views select on the roomMapStatus set in DataToTable, and because every unmatched
      // row also carries an error, it appears in the error view as well.
      ChangedElemDataView.RowFilter = "changes = true And Isnull(error, 'Null Column') = 'Null Column'";
      ErrorDataView.RowFilter = "Isnull(error, 'Null Column') <> 'Null Column'";
      ErrorMapRoomDataView.RowFilter = "roomMapStatus = 'mapRoom'";
      ErrorMapSpaceDataView.RowFilter = "roomMapStatus = 'mapSpace'";
      SetSort();

      IsAcceptEnabled = true;

      ChangedElemInfo = string.Format(CRevString.localStr(25140, "Changed elements: {0}"), ChangedElemDataView.Count);
      ErrorInfo = string.Format(CRevString.localStr(25142, "Errors: {0}"), ErrorDataView.Count);
      // Unchanged is the entry count minus the changed view, so rows with errors count as
      // unchanged. For example, 10 entries with 6 changed and error-free rows and 2 error rows
      // gives 4.
      UnchangedElemInfo = string.Format(CRevString.localStr(25144, "Unchanged elements: {0}"), model.AllSpaces.Count - ChangedElemDataView.Count);

      // Both tabs are reset to visible here; the constructor hides one of them afterwards.
      MappingTabVisible = "Visible";
      ErrorTabVisible = "Visible";
    }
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
    public bool IsAcceptEnabled { get; set; }

    public DataView ChangedElemDataView
    {
      get { return PropertyValue(() => ChangedElemDataView); }
      set { SetPropertyValue(() => ChangedElemDataView, value); }
    }
    public DataView ErrorDataView
    {
      get { return PropertyValue(() => ErrorDataView); }
      set { SetPropertyValue(() => ErrorDataView, value); }
    }
    public DataView ErrorMapRoomDataView
    {
      get { return PropertyValue(() => ErrorMapRoomDataView); }
      set { SetPropertyValue(() => ErrorMapRoomDataView, value); }
    }
    public DataView ErrorMapSpaceDataView
    {
      get { return PropertyValue(() => ErrorMapSpaceDataView); }
      set { SetPropertyValue(() => ErrorMapSpaceDataView, value); }
    }
    public DataView AllElemDataView
    {
      get { return PropertyValue(() => AllElemDataView); }
      set { SetPropertyValue(() => AllElemDataView, value); }
    }

    public ObservableCollection<SpaceGridColumnVM> ColumnDefinitions
    {
      get { return PropertyValue(() => ColumnDefinitions); }
      set { SetPropertyValue(() => ColumnDefinitions, value); }
    }
    public ObservableCollection<SpaceGridColumnVM> ColumnDefinitionsAll
    {
      get { return PropertyValue(() => ColumnDefinitionsAll); }
      set { SetPropertyValue(() => ColumnDefinitionsAll, value); }
    }
    public ObservableCollection<SpaceGridColumnVM> ErrorColumnDefinitions
    {
      get { return PropertyValue(() => ErrorColumnDefinitions); }
      set { SetPropertyValue(() => ErrorColumnDefinitions, value); }
    }
    public ObservableCollection<SpaceGridColumnVM> ErrorMapSpaceColumnDefinitions
    {
      get { return PropertyValue(() => ErrorMapSpaceColumnDefinitions); }
      set { SetPropertyValue(() => ErrorMapSpaceColumnDefinitions, value); }
    }
    public ObservableCollection<SpaceGridColumnVM> ErrorMapRoomColumnDefinitions
    {
      get { return PropertyValue(() => ErrorMapRoomColumnDefinitions); }
      set { SetPropertyValue(() => ErrorMapRoomColumnDefinitions, value); }
    }
    /// <summary>
    /// Selecting a row in these grids also tries to zoom to its element; ShowRowItem ignores the
    /// request while the gate is off.
    /// </summary>
    public DataRowView SelectedRowData
    {
      get { return PropertyValue(() => SelectedRowData); }
      set
      {
        SetPropertyValue(() => SelectedRowData, value);
        ShowRowItem(value);
      }
    }
    /// <summary>
    /// Unlike SelectedRowData, these two setters only store the selection for MapField and never
    /// zoom.
    /// </summary>
    public DataRowView SelectedMapSpaceRowData
    {
      get { return PropertyValue(() => SelectedMapSpaceRowData); }
      set
      {
        SetPropertyValue(() => SelectedMapSpaceRowData, value);
        selectedSpace = value;
      }
    }
    public DataRowView SelectedMapRoomRowData
    {
      get { return PropertyValue(() => SelectedMapRoomRowData); }
      set
      {
        SetPropertyValue(() => SelectedMapRoomRowData, value);
        selectedRoom = value;
      }
    }

    /// <summary>
    /// SelectedTab indexes the dialog's tabs as chosen in the constructor, and the visibility
    /// properties hold the strings "Visible" or "Collapsed". All three are plain auto-properties
    /// that do not go through SetPropertyValue.
    /// </summary>
    public int SelectedTab { get; set; }
    public string MappingTabVisible { get; set; }
    public string ErrorTabVisible { get; set; }

    public RelayCommand CheckAllCmd { get; set; }
    public RelayCommand UncheckAllCmd { get; set; }
    public RelayCommand MapFieldCmd { get; set; }
    public RelayCommand ExportListsCmd { get; set; }

    /// <summary>
    /// Toggles the sort of the mapping list that the clicked column belongs to. The first click on
    /// spaceName sorts ascending and a second click gives "spaceName DESC". A third click resets to
    /// ascending because "spaceName DESC" no longer equals the clicked name. Space and room sorts
    /// are kept separately, so sorting one list leaves the other alone, and clicks on other columns
    /// change neither. The header must be a SpaceGridColumnVM; otherwise the cast yields null and
    /// the call throws.
    /// </summary>
    public void SortColumn(object sender, GridViewColumn clickedColumn)
    {
      string sourceParam1 = (clickedColumn.Header as SpaceGridColumnVM).Source1.ToString();
      if (sourceParam1 == "spaceName" || sourceParam1 == "spaceNumber")
      {
        if (spaceSortColumn == sourceParam1)
        {
          spaceSortColumn = spaceSortColumn + " DESC";
        }
        else
        {
          spaceSortColumn = sourceParam1;
        }
      }
      else if (sourceParam1 == "roomName" || sourceParam1 == "roomNumber")
      {
        if (roomSortColumn == sourceParam1)
        {
          roomSortColumn = roomSortColumn + " DESC";
        }
        else
        {
          roomSortColumn = sourceParam1;
        }
      }
      
      SetSort();
    }

    /// <summary>
    /// Forces the gate on for this call only, so the element is zoomed even during a rebuild, and
    /// then restores the previous value. The event source is read dynamically, so it must expose
    /// Content at runtime. Content that is not a DataRowView becomes null, and ShowRowItem then
    /// returns.
    /// </summary>
    public void ZoomMapping(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      dynamic selectedItem = e.Source;
      DataRowView dataRowView = selectedItem.Content as DataRowView;
      bool origIsShowRowEnabled = isShowRowEnabled;
      isShowRowEnabled = true;
      ShowRowItem(dataRowView);
      isShowRowEnabled = origIsShowRowEnabled;
    }

    /// <summary>
    /// Zooms only to a live Revit element. Unmatched imported rows hold DBNull in elem, which the
    /// as-cast turns into null, and an element deleted since loading fails IsValidObject.
    /// </summary>
    private void ShowRowItem(DataRowView value)
    {
      if (value == null)
      {
        return;
      }

      if (!isShowRowEnabled)
      {
        return;
      }

      Autodesk.Revit.DB.Element elem = (value["elem"]) as Autodesk.Revit.DB.Element;
      if (elem != null && elem.IsValidObject)
      {
        CRevZoomManager.showElementsAndChangeDocumentOnDemand(elem, true);
      }
    }

    /// <summary>
    /// Applies only the saved sorts; a null field leaves that view as it was created, in table
    /// order.
    /// </summary>
    private void SetSort()
    {
      if (spaceSortColumn != null)
      {
        ErrorMapSpaceDataView.Sort = spaceSortColumn;
      }
      if (roomSortColumn != null)
      {
        ErrorMapRoomDataView.Sort = roomSortColumn;
      }
    }

    /// <summary>
    /// The column names here are the string keys used by the row filters, the sort expressions, the
    /// column definitions and DataToTable, so a rename must be made in all of them. Each quantity
    /// has an Original column from the Revit space and a New column from the imported data, both
    /// stored as preformatted strings.
    /// </summary>
    private void InitData()
    {
      this.elemDataVar = new DataTable();

      this.elemDataVar.Columns.Add("elem", typeof(Element));
      this.elemDataVar.Columns.Add("elemIndex", typeof(int));
      this.elemDataVar.Columns.Add("spaceName", typeof(string));
      this.elemDataVar.Columns.Add("spaceNumber", typeof(string));
      this.elemDataVar.Columns.Add("supplyFlowOriginal", typeof(string));
      this.elemDataVar.Columns.Add("supplyFlowNew", typeof(string));
      this.elemDataVar.Columns.Add("returnFlowOriginal", typeof(string));
      this.elemDataVar.Columns.Add("returnFlowNew", typeof(string));
      this.elemDataVar.Columns.Add("exhaustFlowOriginal", typeof(string));
      this.elemDataVar.Columns.Add("exhaustFlowNew", typeof(string));
      this.elemDataVar.Columns.Add("heatLoadOriginal", typeof(string));
      this.elemDataVar.Columns.Add("heatLoadNew", typeof(string));
      this.elemDataVar.Columns.Add("coolLoadOriginal", typeof(string));
      this.elemDataVar.Columns.Add("coolLoadNew", typeof(string));

      this.elemDataVar.Columns.Add("heatDryOriginal", typeof(string));
      this.elemDataVar.Columns.Add("heatDryNew", typeof(string));
      this.elemDataVar.Columns.Add("coolDryOriginal", typeof(string));
      this.elemDataVar.Columns.Add("coolDryNew", typeof(string));
      this.elemDataVar.Columns.Add("totSensibleOriginal", typeof(string));
      this.elemDataVar.Columns.Add("totSensibleNew", typeof(string));
      this.elemDataVar.Columns.Add("supplyAirDryOriginal", typeof(string));
      this.elemDataVar.Columns.Add("supplyAirDryNew", typeof(string));

      // changes drives the changed filter and error marks rows for the error view. roomMapStatus
      // holds "mapSpace" or "mapRoom" for the mapping lists, and spaceRoomMapIndex is the
      // AllSpaces index passed back to the model.
      this.elemDataVar.Columns.Add("changes", typeof(bool));
      this.elemDataVar.Columns.Add("error", typeof(string));
      this.elemDataVar.Columns.Add("synch_param_isSchematicObject", typeof(bool));

      this.elemDataVar.Columns.Add("roomNumber", typeof(string));
      this.elemDataVar.Columns.Add("roomName", typeof(string));
      this.elemDataVar.Columns.Add("roomMapStatus", typeof(string));
      this.elemDataVar.Columns.Add("spaceRoomMapIndex", typeof(int));

      this.elemDataVar.Columns.Add("note", typeof(string));
   }
    /// <summary>
    /// Builds four column lists. ColumnDefinitions holds Number and Name, then only the quantities
    /// the model reports as changed, then Note. i tracks the index of the column just added so its
    /// colors can be set; it starts at 2, after Number and Name.
    /// </summary>
    private void InitColumns()
    {
      ObservableCollection<SpaceGridColumnVM> colNameDefinitions = new ObservableCollection<SpaceGridColumnVM>();
      colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Number"), "spaceNumber"));
      colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Name"), "spaceName"));
      int i = 2;

      SpaceChangeColumns sc = model.GetChangedColumns();
      if (sc.ChangedSupply)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25150, "Supply air flow [l/s]"), "supplyFlowOriginal", "supplyFlowNew", SpaceColumnType.SUPPLY_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      if (sc.ChangedReturn)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25152, "Return air flow [l/s]"), "returnFlowOriginal", "returnFlowNew", SpaceColumnType.RETURN_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      // Exhaust columns exist only with UseDB, and Total Sensible and Supply Air Dry Bulb columns
      // only without it, which matches the New values DataToTable fills.
      if (sc.ChangedExhaust && sc.UseDB)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25206, "Exhaust air flow [l/s]"), "exhaustFlowOriginal", "exhaustFlowNew", SpaceColumnType.EXHAUST_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      if (sc.ChangedHeat)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25154, "Heating load [W]"), "heatLoadOriginal", "heatLoadNew", SpaceColumnType.HEAT_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      if (sc.ChangedCool)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25156, "Cooling load [W]"), "coolLoadOriginal", "coolLoadNew", SpaceColumnType.COOL_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      if (sc.ChangedHeatDry)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25208, "Heating Dry Bulb [°C]"), "heatDryOriginal", "heatDryNew", SpaceColumnType.HEATDRY_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      if (sc.ChangedCoolDry)
      {
        colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25210, "Cooling Dry Bulb [°C]"), "coolDryOriginal", "coolDryNew", SpaceColumnType.COOLDRY_COL));
        colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
        colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
        i++;
      }
      if ((sc.ChangedTotSensible) && (!sc.UseDB))
      {
         colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25212, "Total Sensible Heat Gain [W]"), "totSensibleOriginal", "totSensibleNew", SpaceColumnType.TOTSENSIBLE_COL));
         colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
         colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
         i++;
      }
      if ((sc.ChangedSupplyAirDry) && (!sc.UseDB))
      {
         colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25214, "Supply Air Dry Bulb [°C]"), "supplyAirDryOriginal", "supplyAirDryNew", SpaceColumnType.SUPPLYAIRDRY_COL));
         colNameDefinitions[i].CellColor1 = Colors.Cornsilk;
         colNameDefinitions[i].CellColor2 = Colors.NavajoWhite;
         i++;
      }

      colNameDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25224, "Note"), "note"));
      i++;

      this.ColumnDefinitions = colNameDefinitions;
      neededColumns = sc;

      this.ErrorColumnDefinitions = new ObservableCollection<SpaceGridColumnVM>();
      this.ErrorColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Number"), "spaceNumber"));
      this.ErrorColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Name"), "spaceName"));
      this.ErrorColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25158, "Error Message"), "error"));

      this.ErrorMapSpaceColumnDefinitions = new ObservableCollection<SpaceGridColumnVM>();
      this.ErrorMapSpaceColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Number"), "spaceNumber"));
      this.ErrorMapSpaceColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Name"), "spaceName"));

      this.ErrorMapRoomColumnDefinitions = new ObservableCollection<SpaceGridColumnVM>();
      this.ErrorMapRoomColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Number"), "roomNumber"));
      this.ErrorMapRoomColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Name"), "roomName"));

      // ColumnDefinitionsAll lists every quantity regardless of the change flags, with the same
      // UseDB gating. Without UseDB the indices are supply 2, return 3, heat 4, cool 5, heat dry
      // 6, cool dry 7, total sensible 8 and supply air dry 9. With UseDB, exhaust takes 4 and the
      // rest shift by one, ending with cool dry at 8.
      ObservableCollection<SpaceGridColumnVM> colDefinitions = new ObservableCollection<SpaceGridColumnVM>();
     colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Number"), "spaceNumber"));
     colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Name"), "spaceName"));
      i = 2;

      colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25150, "Supply air flow [l/s]"), "supplyFlowOriginal", "supplyFlowNew", SpaceColumnType.SUPPLY_COL));
      colDefinitions[i].CellColor1 = Colors.Cornsilk;
      colDefinitions[i].CellColor2 = Colors.NavajoWhite;
      i++;
      colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25152, "Return air flow [l/s]"), "returnFlowOriginal", "returnFlowNew", SpaceColumnType.RETURN_COL));
      colDefinitions[i].CellColor1 = Colors.Cornsilk;
      colDefinitions[i].CellColor2 = Colors.NavajoWhite;
      i++;
      if (sc.UseDB)
      {
         colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25206, "Exhaust air flow [l/s]"), "exhaustFlowOriginal", "exhaustFlowNew", SpaceColumnType.EXHAUST_COL));
         colDefinitions[i].CellColor1 = Colors.Cornsilk;
         colDefinitions[i].CellColor2 = Colors.NavajoWhite;
         i++;
      }
      colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25154, "Heating load [w]"), "heatLoadOriginal", "heatLoadNew", SpaceColumnType.HEAT_COL));
      colDefinitions[i].CellColor1 = Colors.Cornsilk;
      colDefinitions[i].CellColor2 = Colors.NavajoWhite;
      i++;
      colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25156, "Cooling load [w]"), "coolLoadOriginal", "coolLoadNew", SpaceColumnType.COOL_COL));
      colDefinitions[i].CellColor1 = Colors.Cornsilk;
      colDefinitions[i].CellColor2 = Colors.NavajoWhite;
      i++;

      colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25208, "Heating Dry Bulb [°C]"), "heatDryOriginal", "heatDryNew", SpaceColumnType.HEATDRY_COL));
      colDefinitions[i].CellColor1 = Colors.Cornsilk;
      colDefinitions[i].CellColor2 = Colors.NavajoWhite;
      i++;
      colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25210, "Cooling Dry Bulb [°C]"), "coolDryOriginal", "coolDryNew", SpaceColumnType.COOLDRY_COL));
      colDefinitions[i].CellColor1 = Colors.Cornsilk;
      colDefinitions[i].CellColor2 = Colors.NavajoWhite;

      // i was not advanced after the Cooling Dry Bulb column, so it is advanced here before the
      // next index is used.
      if (!sc.UseDB)
      {
         i++;
         colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25212, "Total Sensible Heat Gain [W]"), "totSensibleOriginal", "totSensibleNew", SpaceColumnType.TOTSENSIBLE_COL));
         colDefinitions[i].CellColor1 = Colors.Cornsilk;
         colDefinitions[i].CellColor2 = Colors.NavajoWhite;
         i++;
         colDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25214, "Supply Air Dry Bulb [°C]"), "supplyAirDryOriginal", "supplyAirDryNew", SpaceColumnType.SUPPLYAIRDRY_COL));
         colDefinitions[i].CellColor1 = Colors.Cornsilk;
         colDefinitions[i].CellColor2 = Colors.NavajoWhite;
      }

      this.ColumnDefinitionsAll = colDefinitions;
   }

    /// <summary>
    /// Adds one row per AllSpaces entry in list order and writes the list index to elemIndex and
    /// spaceRoomMapIndex, so MapField can hand the same indices back to the model. It only appends,
    /// so callers clear the table first when rebuilding.
    /// </summary>
    private void DataToTable()
    {
      List<SpaceParameterUpdateModel.ModelIfcMapping> modelIfcMappingLst = model.AllSpaces;

      for (int i = 0; i < modelIfcMappingLst.Count; i++)
      {
        Space space = modelIfcMappingLst[i].Space;
        CRevSpaceRoomInformation sri = modelIfcMappingLst[i].Sri;
        SpaceChangeColumns sc = modelIfcMappingLst[i].Sc;

        DataRow row = this.elemDataVar.NewRow();
        row["synch_param_isSchematicObject"] = false;
        row["spaceRoomMapIndex"] = i;
        row["elemIndex"] = i;
        if (space != null)
        {
          row["elem"] = space;
          row["spaceName"] = string.Format("{0}", SpaceParameterUpdateModel.SanitizeName(space.Name, space.Number));
          row["spaceNumber"] = string.Format("{0}", space.Number);

          // Revit holds these values in internal units, so each is converted for display.
          // {0,12:F2} right-aligns in 12 characters with two decimals, so 35.5 l/s becomes seven
          // spaces followed by "35.50". Loads and temperatures use F0, so 21.4 shows as "21".
          row["supplyFlowOriginal"] = string.Format("{0,12:F2}", UnitUtils.ConvertFromInternalUnits(space.DesignSupplyAirflow, UnitTypeId.LitersPerSecond));
          row["returnFlowOriginal"] = string.Format("{0,12:F2}", UnitUtils.ConvertFromInternalUnits(space.DesignReturnAirflow, UnitTypeId.LitersPerSecond));
          row["exhaustFlowOriginal"] = string.Format("{0,12:F2}", UnitUtils.ConvertFromInternalUnits(space.DesignExhaustAirflow, UnitTypeId.LitersPerSecond));
          row["heatLoadOriginal"] = string.Format("{0,12:F0}", UnitUtils.ConvertFromInternalUnits(space.DesignHeatingLoad, UnitTypeId.Watts));
          row["coolLoadOriginal"] = string.Format("{0,12:F0}", UnitUtils.ConvertFromInternalUnits(space.DesignCoolingLoad, UnitTypeId.Watts));

          double value = 0.0;
          // When the shared parameter is missing, the value falls back to zero in display units and
          // the conversion still runs, so the cell is always filled.
          if (CElementParameters.tryGetValue(space, CSharedTypedParam.SpaceHeatDry.ID, out value) == false)
          {
             value = UnitUtils.ConvertToInternalUnits(0.0, UnitTypeId.Celsius);
          }
          row["heatDryOriginal"] = string.Format("{0,12:F0}", UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Celsius));

          double valCoolDry = 0.0;
          if (CElementParameters.tryGetValue(space, CSharedTypedParam.SpaceCoolDry.ID, out valCoolDry) == false)
          {
             valCoolDry = UnitUtils.ConvertToInternalUnits(0.0, UnitTypeId.Celsius);
          }
          row["coolDryOriginal"] = string.Format("{0,12:F0}", UnitUtils.ConvertFromInternalUnits(valCoolDry, UnitTypeId.Celsius));

          double valSensible = 0.0;
          if (CElementParameters.tryGetValue(space, CSharedTypedParam.SpaceTotSensible.ID, out valSensible) == false)
          {
             // This fallback is a plain 0.0, which still converts to 0 W.
             valSensible = 0.0;
          }
          row["totSensibleOriginal"] = string.Format("{0,12:F0}", UnitUtils.ConvertFromInternalUnits(valSensible, UnitTypeId.Watts));

          double valSupplyDry = 0.0;
          if (CElementParameters.tryGetValue(space, CSharedTypedParam.SpaceSupplyAirDry.ID, out valSupplyDry) == false)
          {
             valSupplyDry = UnitUtils.ConvertToInternalUnits(0.0, UnitTypeId.Celsius);
          }
          row["supplyAirDryOriginal"] = string.Format("{0,12:F0}", UnitUtils.ConvertFromInternalUnits(valSupplyDry, UnitTypeId.Celsius));

          // changes comes from the entry's change flags whether or not imported data exists; a row
          // with an error still stays out of the changed view.
          row["changes"] = sc.HasSome;
        }
        else
        {
          // Without a model space, elem and all Original values stay DBNull.
          row["error"] = "Space not in model!";
        }

        if (sri != null)
        {
          row["roomName"] = string.Format("{0}", SpaceParameterUpdateModel.SanitizeName(sri.name, sri.number));
          row["roomNumber"] = string.Format("{0}", sri.number);

          // An imported entry without a model space takes the imported name, so the Name column is
          // not empty.
          if (space == null)
          {
            row["spaceName"] = string.Format("{0}", SpaceParameterUpdateModel.SanitizeName(sri.name, sri.number));
          }
          // useDB chooses which set of imported airflows fills the New columns. Exhaust is filled
          // only in this case, and Total Sensible and Supply Air Dry Bulb only in the other.
          if (sri.useDB)
          {
            row["supplyFlowNew"] = string.Format("{0,12:F2}", sri.specifiedSupplyAirflowDB);
            row["returnFlowNew"] = string.Format("{0,12:F2}", sri.specifiedReturnAirflowDB);
            row["exhaustFlowNew"] = string.Format("{0,12:F2}", sri.specifiedExhaustAirflowDB);

          }
          else
          {
            row["supplyFlowNew"] = string.Format("{0,12:F2}", sri.specifiedSupplyAirflowESBO);
            row["returnFlowNew"] = string.Format("{0,12:F2}", sri.specifiedReturnAirflowESBO);
          }
          row["heatLoadNew"] = string.Format("{0,12:F0}", sri.designHeatLoad);
          row["coolLoadNew"] = string.Format("{0,12:F0}", sri.designCoolingLoad);

          row["heatDryNew"] = string.Format("{0,12:F0}", sri.specifiedHeatDry);
          row["coolDryNew"] = string.Format("{0,12:F0}", sri.specifiedCoolDry);
          if (!sri.useDB)
          {
             row["totSensibleNew"] = string.Format("{0,12:F0}", sri.specifiedTotSensibleESBO);
             row["supplyAirDryNew"] = string.Format("{0,12:F0}", sri.specifiedSupplyAirDryESBO);
          }

          row["changes"] = sc.HasSome;
        }
        else
        {
          // With no imported data the row goes to the unmatched-space list. If the space is
          // missing as well, this message replaces "Space not in model!".
          row["error"] = "Space not in ifc!";
          row["roomMapStatus"] = "mapSpace";
        }

        // Imported data with no model space goes to the unmatched imported list instead.
        if (sri != null && space == null)
        {
          row["roomName"] = string.Format("{0}", SpaceParameterUpdateModel.SanitizeName(sri.name, sri.number));
          row["roomNumber"] = string.Format("{0}", sri.number);
          row["roomMapStatus"] = "mapRoom";
        }

        // A model-supplied error overrides both messages above. Error and Note must not be null,
        // because their Length is read.
        if (modelIfcMappingLst[i].Error.Length > 0)
        {
          row["error"] = modelIfcMappingLst[i].Error;
        }

        if (modelIfcMappingLst[i].Note.Length > 0)
        {
          row["note"] = modelIfcMappingLst[i].Note;
        }

        this.elemDataVar.Rows.Add(row);
      }
    }

    /// <summary>
    /// Pairs the selected unmatched space with the selected unmatched imported entry, and does
    /// nothing unless both are selected. The model performs the pairing. Afterwards the table is
    /// cleared with its schema kept, so InitData is not rerun, and columns, rows and views are
    /// rebuilt in the constructor's order. This is needed because change flags, errors and list
    /// membership can all differ after the pairing.
    /// </summary>
    private void MapField(object o)
    {
      if (selectedRoom == null || selectedSpace == null)
      {
        return;
      }

      // Zooming is gated off so that no selection change during the rebuild moves the view.
      isShowRowEnabled = false;
      // The cell holds an int, which ToString followed by int.Parse recovers.
      int indexSpace = int.Parse(selectedSpace["spaceRoomMapIndex"].ToString());
      int indexRoom = int.Parse(selectedRoom["spaceRoomMapIndex"].ToString());

      model.MapRoomToSpace(indexSpace, indexRoom);

      this.elemDataVar.Clear();
      InitColumns();
      DataToTable();
      SetDataTableToUI();

      // Selects the first remaining entry of each list so mappings can follow one another; the
      // sort saved by SortColumn decides which row comes first.
      if (ErrorMapSpaceDataView.Count > 0)
      {
        this.SelectedMapSpaceRowData = ErrorMapSpaceDataView[0];
      }
      if (ErrorMapRoomDataView.Count > 0)
      {
        this.SelectedMapRoomRowData = ErrorMapRoomDataView[0];
      }
      isShowRowEnabled = true;
    }

    /// <summary>
    /// Writes the two unmatched lists to a CSV file the user chooses, in each view's current sort
    /// order. The file holds a header and one "number;name" line per unmatched space, a blank line,
    /// then a header and one line per unmatched imported entry. Cancelling leaves FileName empty,
    /// so nothing is written. OpenFile opens the chosen file for writing and replaces its contents.
    /// </summary>
    private void ExportLists(object o)
    {
      SaveFileDialog dialog = new SaveFileDialog();
      dialog.Filter = "CSV file|*.csv";
      dialog.Title = "Save a CSV File";
      dialog.ShowDialog();

      if (string.IsNullOrEmpty(dialog.FileName))
      {
        return;
      }
      FileStream fileStream = dialog.OpenFile() as FileStream;
      this.AddText(fileStream, "Space number;Space name\n");
      for (int i = 0; i < ErrorMapSpaceDataView.Count; i++)
      {
        this.AddText(fileStream, string.Format("{0};{1}\n", ErrorMapSpaceDataView[i]["spaceNumber"], ErrorMapSpaceDataView[i]["spaceName"]));
      }
      this.AddText(fileStream, "\nImported space number;Imported space name\n");
      for (int i = 0; i < ErrorMapRoomDataView.Count; i++)
      {
        this.AddText(fileStream, string.Format("{0};{1}\n", ErrorMapRoomDataView[i]["roomNumber"], ErrorMapRoomDataView[i]["roomName"]));
      }
      fileStream.Flush();
      fileStream.Close();
    }

    /// <summary>
    /// Encodes one piece of text as UTF-8 and writes it at the stream's current position, so calls
    /// must come in output order.
    /// </summary>
    private void AddText(FileStream fs, string value)
    {
      System.Text.UTF8Encoding temp = new System.Text.UTF8Encoding(true);
      byte[] encodedText = temp.GetBytes(value);
      fs.Write(encodedText, 0, encodedText.Length);
    }

    /// <summary>
    /// Sets IsChecked on every entry of ColumnDefinitions, including Number, Name and Note;
    /// ColumnDefinitionsAll is left unchanged.
    /// </summary>
    private void CheckAll(object o)
    {
      foreach (SpaceGridColumnVM col in this.ColumnDefinitions)
      {
        col.IsChecked = true;
      }
    }

    /// <summary>
    /// Clears IsChecked on the same entries that CheckAll sets.
    /// </summary>
    private void UnCheckAll(object o)
    {
      foreach (SpaceGridColumnVM col in this.ColumnDefinitions)
      {
        col.IsChecked = false;
      }
    }
  }
}
