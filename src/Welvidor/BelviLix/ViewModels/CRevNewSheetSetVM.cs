/*
 * Runs a dialog that creates new sheets from a template sheet picked among the project's sheets.
 * init builds the view list and the template picker. Picking a template fetches its placed views
 * and resets sheetItems to a disabled template row at index 0 plus one generated sheet. Each new
 * row copies the row above it, with its number incremented until it is valid and not in the
 * project. validateSheets sets hasFatalError at the first bad row.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Collections.Generic;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  internal partial class CRevNewSheetSetVM : CRevSheetSetBaseVM
  {
    #region Construction

    public CRevNewSheetSetVM()
      : base()
    {
      // newRowCmd passes its command parameter to addNewItem, which inserts after that row.
      newRowCmd = new RelayCommand(new Action<object>(addNewItem));
      templateSheetViewItems = new ObservableCollection<CRevViewItemVM>();

      // sheetItemsLcv wraps sheetItems, so row inserts and removals go to sheetItems and the view
      // is refreshed afterwards.
      sheetItemsLcv = new ListCollectionView(sheetItems);
      sheetItemsLcv.CurrentChanged += new EventHandler(onSheetCurrentChanged);
    }

    private void detachTemplateSheetList()
    {
      // Unhooks the handler attached in createTemplateSheetList, so the picker stops calling
      // onSheetSelected.
      templateSheetList.CurrentChanged -= new EventHandler(onSheetSelected);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          // The finally block makes the base disposal run even if detaching throws.
          detachTemplateSheetList();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }
    #endregion

    #region Public Properties

    public RelayCommand newRowCmd { get; set; }
    public virtual ListCollectionView templateSheetList
    {
      get { return PropertyValue<ListCollectionView>("templateSheetList"); }
      set { SetPropertyValue<ListCollectionView>("templateSheetList", value); }
    }
    public ObservableCollection<CRevViewItemVM> templateSheetViewItems { get; set; }
    #endregion

    protected override void removeItem(Object obj)
    {
      // When several rows are selected, every selected row is removed and recycled, not only the
      // one passed in.
      CRevSheetInfoVM removeSheetInfo = (CRevSheetInfoVM)obj;

      // List of selected items
      List<CRevSheetInfoVM> sheets = selectedSheets();

      // Remove all other selected sheets from UI and DataModel
      if (sheets.Count > 1)
      {
        foreach (CRevSheetInfoVM sheetInfo in sheets)
        {
          if (sheetInfo.Equals(removeSheetInfo))
            continue;

          sheetItems.Remove(sheetInfo);
          sheetInfo.recycle();
        }
      }

      // Remove the given sheet
      sheetItems.Remove(removeSheetInfo);
      removeSheetInfo.recycle();

      // If only one row is left, a new sheet is generated at index 1 from it, so the grid keeps an
      // editable row after the template.
      if (sheetItems.Count == 1)
      {
        createNewEmptySheet(1);
      }

      // Clears the current row before refreshing the view.
      sheetItemsLcv.MoveCurrentTo(null);
      sheetItemsLcv.Refresh();

    }

    public override void init(CRevSheetSetDialogData data)
    {
      base.init(data);
      createViewList();

      // Create sheet list for template sheets
      this.SetPropertyValue("templateSheetList", createTemplateSheetList());
    }


    /// <summary>
    /// The checks stop at the first failing row and leave hasFatalError true.
    /// </summary>
    public override void validateSheets()
    {
      CRevSheetInfoVM sheetItem = null;

      // Check all created, allSheets contains previous and new
      int n = 0;
      foreach (CRevSheetInfoVM s in sheetItems)
      {
        sheetItem = s;
        if (string.IsNullOrEmpty(sheetItem.sheetNumber))
        {
          hasFatalError = true; // No sheet number
          return;
        }
        if (string.IsNullOrEmpty(sheetItem.sheetName))
        {
          hasFatalError = true; // No sheet name
          return;
        }
        if (!isSheetValid(sheetItem))
        {
          hasFatalError = true; // invalid sheet number or name
          return;
        }
        // Index 0 holds the template row, whose number belongs to a sheet already in the project.
        // It is therefore exempt from the in-project check.
        if (n > 0) // ignore first
        {
          if (isSheetInProject(sheetItem))
          {
            hasFatalError = true;
            return;
          }
        }

        n++;
      }

      // Reached only when every row passed.
      hasFatalError = false;
    }

    /// <summary>
    /// The project's sheets as template candidates; choosing one fills the template row.
    /// </summary>
    private ListCollectionView createTemplateSheetList()
    {
      List<SimpleItemVM> sheetList = new List<SimpleItemVM>();
      foreach (ViewSheet sheet in m_sheetSetDialogData.sheets)
      {
        // The label is "number - name", and the id is kept so that onSheetSelected can find the
        // sheet again.
        SimpleItemVM item = new SimpleItemVM(sheet.SheetNumber + " - " + sheet.Name, Welvidor.RevitAPI.Element.ElemId.GetValue(sheet.Id));
        sheetList.Add(item);
      }

      ListCollectionView lcv = new ListCollectionView(sheetList);
      // No template is preselected. The handler is attached after this move, so clearing the
      // current item does not call onSheetSelected.
      lcv.MoveCurrentTo(null);
      lcv.CurrentChanged += new EventHandler(onSheetSelected);
      return lcv;
    }

    private void onSheetSelected(object sender, EventArgs e)
    {
      SimpleItemVM item = templateSheetList.CurrentItem as SimpleItemVM;
      // A cleared selection leaves the current template and rows unchanged.
      if (item == null)
        return;

      ViewSheet sheet = m_sheetSetDialogData.sheets.Find(s => Welvidor.RevitAPI.Element.ElemId.GetValue(s.Id) == item.Id);
      m_sheetSetDialogData.sheetSetData.templateSheet = sheet;
      // The views must be fetched before setTemplateSheetData, which builds columns and checkboxes
      // from templateSheetViewItems.
      fetchSheetViews(sheet, templateSheetViewItems);
      setTemplateSheetData();
    }

    /// <summary>
    /// The grid's view columns follow the views placed on the current template sheet.
    /// </summary>
    protected override List<CRevSheetColumn> viewColumns() => sheetColumns(templateSheetViewItems);

    protected void setTemplateSheetData()
    {
      CRevSheetInfoVM templateInfo = null;
      CElementParameters templateParams;

      // Create viewsheet info for the revit template sheet
      templateInfo = new CRevSheetInfoVM(m_sheetSetDialogData.sheetSetData.templateSheet);
      templateInfo.sheetName = m_sheetSetDialogData.sheetSetData.templateSheet.Name;
      templateInfo.sheetNumber = m_sheetSetDialogData.sheetSetData.templateSheet.SheetNumber;
      String MCPaneldCode = "";
      templateParams = new CElementParameters(m_sheetSetDialogData.sheetSetData.templateSheet);
      // MCPaneldCode starts as "" and stays that way unless tryGetValue writes a value.
      templateParams.tryGetValue(CSharedParamId.BelviLixPanelCode, ref MCPaneldCode);
      templateInfo.mcPanelCode = MCPaneldCode;

      // Create linked and hosted viewcheckboxes
      templateInfo.views = createViews(true, false, sheetColumns(templateSheetViewItems), templateSheetViewItems);

      // Template sheet is always disabled
      templateInfo.isDisabledRow = true;

      // Create and update parameters
      createNewParameters(templateInfo);
      updateParameters(templateInfo);

      // Set template sheet on index 0
      sheetItems.Clear();
      // Choosing another template discards all rows created for the previous one.
      sheetItems.Add(templateInfo);
      // The template row's values are recorded only after the row is built and its parameters are
      // set.
      templateInfo.saveInitValues();

      // Add a sheet
      createNewEmptySheet(1);

      // The generated sheet is the last row, so it becomes the current row.
      sheetItemsLcv.MoveCurrentToLast();
      sheetItemsLcv.Refresh();

    }

    protected bool isViewTypeInTemplateSheet(ViewType type)
    {
      // With no template chosen, no view type counts as present.
      if (m_sheetSetDialogData.sheetSetData.templateSheet == null)
        return false;

      foreach (ElementId vpId in m_sheetSetDialogData.sheetSetData.templateSheet.GetAllPlacedViews())
      {
        View view = (View)m_sheetSetDialogData.sheetSetData.templateSheet.Document.GetElement(vpId);
        if (view.ViewType == type)
          return true;
      }
      return false;
    }

    /// <summary>
    /// index must be at least 1, because the row at index - 1 is the base for the new number and
    /// name.
    /// </summary>
    protected void createNewEmptySheet(int index)
    {
      CRevSheetInfoVM newSheet = null;
      CRevSheetInfoVM baseSheet = null;

      // Create new sheet
      newSheet = new CRevSheetInfoVM(m_sheetSetDialogData.sheetSetData.templateSheet);

      // Create views, actual checkbox or not depending on sheet type
      newSheet.views = createViews(false, true, sheetColumns(templateSheetViewItems), templateSheetViewItems);

      // Default sheet numbers
      baseSheet = sheetItems[index - 1];
      newSheet.sheetNumber = CRevString.increaseNumberEndOfStr(baseSheet.sheetNumber);
      // If the increment returns the number unchanged, "1" is appended, so "A" becomes "A1".
      if (newSheet.sheetNumber.CompareTo(baseSheet.sheetNumber) == 0)
        newSheet.sheetNumber += "1";

      // The number is incremented at most sheetItems.Count + project sheet count times, for
      // example 13 tries with 3 rows and 10 sheets. After that the last number is kept even if it
      // is still taken, and validateSheets will then report it.
      int counter = sheetItems.Count + m_sheetSetDialogData.sheets.Count;
      for (int n = 0; n < counter; n++)
      {
        if (isSheetInProject(newSheet) || !isSheetValid(newSheet))
          newSheet.sheetNumber = CRevString.increaseNumberEndOfStr(newSheet.sheetNumber);
        else
          break;
      }

      // Default sheet names
      newSheet.sheetName = CRevString.increaseNumberEndOfStr(baseSheet.sheetName);

      // Add
      sheetItems.Insert(index, newSheet);

      // Parameters
      createNewParameters(newSheet);
      updateParameters(newSheet);
    }

    protected void addNewItem(Object obj)
    {
      int index;
      CRevSheetInfoVM sheetInfo = null;

      sheetInfo = obj as CRevSheetInfoVM;
      if (sheetInfo != null)
      {
        index = sheetItems.IndexOf(sheetInfo);
        index = index + 1; // Insert after current item
        
        // The new sheet goes directly after the row that was passed in.
        createNewEmptySheet(index);
      }

      // Runs even when obj is not a sheet row and no row was added.
      sheetItemsLcv.MoveCurrentToNext();
      sheetItemsLcv.Refresh();
    }
  }
}
