/*
 * Backs the sheet-set edit grid, with one editable row per project sheet, and filters the rows by
 * sheet name. init calls the base setup and then createEditSheetList, with m_initOngoing raised
 * the whole time. createEditSheetList builds the shared column list first and then lays out each
 * sheet's views against those columns. A ListCollectionView wraps the row list, so each change to
 * the rows or the filter is followed by a Refresh. validateSheets and checkAllEditedSheets walk
 * the same rows that the grid shows.
 */
using System.Windows.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  internal class CRevEditSheetSetVM : CRevSheetSetBaseVM
  {
    /// <summary>
    /// The columns shared by every row, rebuilt as a new list each time createEditSheetList runs
    /// and handed to the base class through viewColumns.
    /// </summary>
    private List<CRevSheetColumn> m_editViewColumns;

    public CRevEditSheetSetVM()
    {
      try
      {
        // sheetItems is a plain List, so the view does not see Clear or Add on its own and only
        // updates when Refresh is called.
        sheetItemsLcv = new ListCollectionView(sheetItems);
        sheetItemsLcv.CurrentChanged += new EventHandler(onSheetCurrentChanged);
        GC.KeepAlive(this);
      }
      catch
      {
        // If the view setup throws, the object is disposed before the exception is rethrown, so a
        // half-built instance is not left holding the CurrentChanged handler.
        Dispose(true);
        throw;
      }
    }

    /// <summary>
    /// Setting the text reapplies the filter at once, so bound rows narrow as the user types.
    /// </summary>
    public virtual string FilterText
    {
      get
      {
        string local = base.PropertyValue<string>("FilterText");
        return local;
      }
      set
      {
        base.SetPropertyValue<string>("FilterText", value);
        refreshFilter();
      }
    }

    /// <summary>
    /// Flips the deleted mark on the clicked row, and also on every other selected row, each one
    /// flipped on its own rather than set to match the clicked row.
    /// </summary>
    protected override void removeItem(object obj)
    {
      CRevSheetInfoVM local;
      CRevSheetInfoVM local_2 = null;
      local = null;
      local_2 = ((CRevSheetInfoVM)obj);
      if (local_2.isDeleted)
      {
        local_2.isDeleted = false;
      }
      else
      {
        local_2.isDeleted = true;
      }
      List<CRevSheetInfoVM>.Enumerator enumerator = selectedSheets().GetEnumerator();
      while (enumerator.MoveNext())
      {
        local = enumerator.Current;
        // The clicked row may also be in the selection, and it is skipped here so that it is not
        // flipped a second time.
        if (local.Equals(local_2))
        {
          continue;
        }
        if (local.isDeleted)
        {
          local.isDeleted = false;
        }
        else
        {
          local.isDeleted = true;
        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Assigning the predicate again and calling Refresh makes the view run sheetItemVisibility
    /// over every row with the current FilterText.
    /// </summary>
    public void refreshFilter()
    {
      sheetItemsLcv.Filter = new Predicate<object>(sheetItemVisibility);
      sheetItemsLcv.Refresh();
      GC.KeepAlive(this);
    }

    public override void init(CRevSheetSetDialogData data)
    {
      // The flag stays set through both the base init and the list build, and is cleared only
      // after all rows exist.
      m_initOngoing = true;
      base.init(data);
      createEditSheetList();
      m_initOngoing = false;
    }

    /// <summary>
    /// One row per project sheet, with its placed views in the columns shared by all sheets.
    /// </summary>
    private void createEditSheetList()
    {
      // createViewList runs before the column scan, which reads m_viewItemsDict to resolve
      // schedules and panel schedules.
      createViewList();
      editViewColumns = new List<CRevSheetColumn>();
      fetchEditSheetColumns(editViewColumns);

      sheetItems.Clear();
      foreach (ViewSheet sheet in m_sheetSetDialogData.sheets)
      {
        CRevSheetInfoVM sheetInfo = new CRevSheetInfoVM(sheet);
        sheetInfo.sheetName = sheet.Name;
        sheetInfo.sheetNumber = sheet.SheetNumber;
        // The panel code starts as an empty string before the shared parameter lookup.
        string panelCode = "";
        new CElementParameters(sheet).tryGetValue(CSharedParamId.BelviLixPanelCode, ref panelCode);
        sheetInfo.mcPanelCode = panelCode;

        System.Collections.ObjectModel.ObservableCollection<CRevViewItemVM> sheetViewItems = new System.Collections.ObjectModel.ObservableCollection<CRevViewItemVM>();
        fetchSheetViews(sheet, sheetViewItems);
        // Each sheet's own views are placed against the shared column list, so all rows line up
        // under the same columns.
        sheetInfo.views = createViews(false, false, editViewColumns, sheetViewItems);

        createNewParameters(sheetInfo);
        updateParameters(sheetInfo);
        sheetItems.Add(sheetInfo);
        // The initial-value snapshot is taken only after the parameters are created and updated,
        // so those values are part of the baseline.
        sheetInfo.saveInitValues();
      }
      // This makes the grid show the rebuilt rows, since the view does not follow changes to the
      // list on its own.
      sheetItemsLcv.Refresh();
    }

    public override void checkAllEditedSheets()
    {
      CRevSheetInfoVM local = null;
      List<CRevSheetInfoVM>.Enumerator enumerator = sheetItems.GetEnumerator();
      while (enumerator.MoveNext())
      {
        local = enumerator.Current;
        local.checkEdited();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Stops at the first sheet with an empty number, an empty name or a failed isSheetValid check,
    /// and sets hasFatalError. If no sheet fails, including when there are no sheets, the flag is
    /// cleared.
    /// </summary>
    public override void validateSheets()
    {
      CRevSheetInfoVM local = null;
      List<CRevSheetInfoVM>.Enumerator enumerator;
      enumerator = sheetItems.GetEnumerator();
      while (enumerator.MoveNext())
      {
        local = enumerator.Current;
        if (String.IsNullOrEmpty(local.sheetNumber))
        {
          hasFatalError = true;
          GC.KeepAlive(this);
          return;
        }
        if (String.IsNullOrEmpty(local.sheetName))
        {
          hasFatalError = true;
          GC.KeepAlive(this);
          return;
        }
        if (!isSheetValid(local))
        {
          hasFatalError = true;
          GC.KeepAlive(this);
          return;
        }
      }
      hasFatalError = false;
    }

    protected List<CRevSheetColumn> editViewColumns
    {
      get
      {
        List<CRevSheetColumn> local = m_editViewColumns;
        return local;
      }
      set
      {
        m_editViewColumns = value;
      }
    }

    protected override List<CRevSheetColumn> viewColumns()
    {
      List<CRevSheetColumn> local = editViewColumns;
      return local;
    }

    /// <summary>
    /// Builds the columns in three passes, for placed views, then schedules, then panel schedules.
    /// A name gets as many columns as the largest number of same-named items on any one sheet. For
    /// example, if sheet A has one "Plan" and sheet B has two, A adds the first column; B's first
    /// "Plan" is skipped because the total is 1 and B's count is 0; B's second "Plan" is added
    /// because the total is 1 and B's count is 1.
    /// </summary>
    protected void fetchEditSheetColumns(List<CRevSheetColumn> columns)
    {
      List<ViewSheet>.Enumerator viewSheetEnumerator = m_sheetSetDialogData.sheets.GetEnumerator();
      while (viewSheetEnumerator.MoveNext())
      {
        ViewSheet sheet = viewSheetEnumerator.Current;
        List<CRevSheetColumn> sheetColumns = new List<CRevSheetColumn>();
        List<View>.Enumerator viewEnumerator = m_sheetSetDialogData.viewsBySheet(sheet).GetEnumerator();
        while (viewEnumerator.MoveNext())
        {
          CRevSheetColumn column = new CRevSheetColumn(viewEnumerator.Current);
          int totalCount = CRevSheetSetBaseVM.sheetColumnCountByName(column.name, columns);
          int sheetCount = CRevSheetSetBaseVM.sheetColumnCountByName(column.name, sheetColumns);
          // totalCount counts all three kinds already in the list, so the same name across kinds
          // shares one count.
          if (totalCount <= sheetCount)
          {
            columns.Add(column);
          }
          sheetColumns.Add(column);
        }
      }
      List<ViewSheet>.Enumerator scheduleSheetEnumerator = m_sheetSetDialogData.sheets.GetEnumerator();
      while (scheduleSheetEnumerator.MoveNext())
      {
        ViewSheet sheet = scheduleSheetEnumerator.Current;
        List<CRevSheetColumn> sheetColumns = new List<CRevSheetColumn>();
        List<Element>.Enumerator scheduleEnumerator = m_sheetSetDialogData.schedulesBySheet(sheet).GetEnumerator();
        while (scheduleEnumerator.MoveNext())
        {
          ScheduleSheetInstance schedule = ((ScheduleSheetInstance)scheduleEnumerator.Current);
          // Schedule instances whose schedule is not in m_viewItemsDict get no column.
          if (!m_viewItemsDict.ContainsKey(Welvidor.RevitAPI.Element.ElemId.GetValue(schedule.ScheduleId)))
          {
            continue;
          }
          CRevViewItemVM viewItem = m_viewItemsDict[Welvidor.RevitAPI.Element.ElemId.GetValue(schedule.ScheduleId)];
          CRevSheetColumn column = new CRevSheetColumn(viewItem.view);
          int totalCount = CRevSheetSetBaseVM.sheetColumnCountByName(column.name, columns);
          int sheetCount = CRevSheetSetBaseVM.sheetColumnCountByName(column.name, sheetColumns);
          if (totalCount <= sheetCount)
          {
            columns.Add(column);
          }
          sheetColumns.Add(column);
        }
      }
      List<ViewSheet>.Enumerator panelSheetEnumerator = m_sheetSetDialogData.sheets.GetEnumerator();
      while (panelSheetEnumerator.MoveNext())
      {
        ViewSheet sheet = panelSheetEnumerator.Current;
        List<CRevSheetColumn> sheetColumns = new List<CRevSheetColumn>();
        List<Element>.Enumerator panelScheduleEnumerator = m_sheetSetDialogData.panelSchedulesBySheet(sheet).GetEnumerator();
        while (panelScheduleEnumerator.MoveNext())
        {
          PanelScheduleSheetInstance panelSchedule = ((PanelScheduleSheetInstance)panelScheduleEnumerator.Current);
          if (!m_viewItemsDict.ContainsKey(Welvidor.RevitAPI.Element.ElemId.GetValue(panelSchedule.ScheduleId)))
          {
            continue;
          }
          CRevViewItemVM viewItem = m_viewItemsDict[Welvidor.RevitAPI.Element.ElemId.GetValue(panelSchedule.ScheduleId)];
          CRevSheetColumn column = new CRevSheetColumn(viewItem.view);
          int totalCount = CRevSheetSetBaseVM.sheetColumnCountByName(column.name, columns);
          int sheetCount = CRevSheetSetBaseVM.sheetColumnCountByName(column.name, sheetColumns);
          if (totalCount <= sheetCount)
          {
            columns.Add(column);
          }
          sheetColumns.Add(column);
        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Used as the view's filter predicate. Any object that is not a sheet row is hidden, and an
    /// empty or null filter shows every row.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool sheetItemVisibility(object obj)
    {
      bool local;
      CRevSheetInfoVM local_2;
      string local_3 = null;
      local_2 = null;
      local_3 = FilterText;
      local_2 = (obj as CRevSheetInfoVM);
      if (local_2 != null)
      {
        if (String.IsNullOrEmpty(local_3))
        {
          GC.KeepAlive(this);
          return true;
        }
        // The match is a case-insensitive substring test on the sheet name only, so "lev" matches
        // "Level 1" but a sheet number never matches.
        bool local_5 = local_2.sheetName.ToLower().Contains(local_3.ToLower());
        GC.KeepAlive(this);
        return local_5;
      }
      GC.KeepAlive(this);
      local = false;
      return local;
    }
  }
}
