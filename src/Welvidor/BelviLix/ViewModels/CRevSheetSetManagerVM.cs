using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// CRevSheetSetManager dialog view model
  /// </summary>
  [DefaultMember("Item")]
  internal partial class CRevSheetSetManagerVM : WindowVM, Welvidor.WPFAPI.Message.IObserver<GenericMessage<CRevParameterValueChangeMsgData>>, IDisposable
  {
    #region Variables and properties
    /// <summary>
    /// Ok button clicked command
    /// </summary>
    private RelayCommand m_okButtonClickedCmd = null;
    /// <summary>
    /// Settings button clicked command
    /// </summary>
    private RelayCommand m_settingsCmd = null;
    /// <summary>
    /// Get/Set the okButtonClickedCmd 
    /// </summary>
    public RelayCommand okButtonClickedCmd
    {
      get { return m_okButtonClickedCmd; }
      set { m_okButtonClickedCmd = value; }
    }
    /// <summary>
    /// Get/Set the settingsCmd 
    /// </summary>
    public RelayCommand settingsCmd
    {
      get { return m_settingsCmd; }
      set { m_settingsCmd = value; }
    }
    /// <summary>
    /// Sheet Set dialog data
    /// </summary>
    protected CRevSheetSetDialogData m_sheetSetDialogData = null;
    /// <summary>
    /// Gets/sets the selected sheet manager mode New sheet set/Edit sheet set
    /// </summary>
    [RestorableProperty]
    public virtual int sheetManagerMode
    {
      get { return PropertyValue<int>("sheetManagerMode"); }
      set { SetPropertyValue("sheetManagerMode", value); }
    }
    /// <summary>
    /// Get/sets the new sheet set mode data
    /// </summary>
    public virtual CRevNewSheetSetVM newSheetSet
    {
      get { return PropertyValue<CRevNewSheetSetVM>("newSheetSet"); }
      set { SetPropertyValue("newSheetSet", value); }
    }
    /// <summary>
    /// Gets/sets the edit sheet set mode data
    /// </summary>
    public virtual CRevEditSheetSetVM editSheetSet
    {
      get { return PropertyValue<CRevEditSheetSetVM>("editSheetSet"); }
      set { SetPropertyValue("editSheetSet", value); }
    }
    /// <summary>
    /// Gets/sets the sheet set manager settings data
    /// </summary>
    public virtual CRevSheetManagerSettingsVM settingsDlg
    {
      get { return PropertyValue<CRevSheetManagerSettingsVM>("settingsDlg"); }
      set { SetPropertyValue("settingsDlg", value); }
    }
    private bool m_selfChange = false;
    private bool m_initParameters = false;
    private bool m_initOngoing = false;
    #endregion

    #region Methods
    /// <summary>
    /// Constructor method
    /// </summary>
    public CRevSheetSetManagerVM() : base()
    {
      okButtonClickedCmd = new RelayCommand(okClicked, canOkClickedExecute);
      settingsCmd = new RelayCommand(settings, canSettingsClickedExecute);
      SetPropertyValue<CRevSheetSetBaseVM>("newSheetSet", new CRevNewSheetSetVM());
      SetPropertyValue<CRevSheetSetBaseVM>("editSheetSet", new CRevEditSheetSetVM());
      Messenger.Default.Register(this);
    }
    /// <summary>
    /// Releases the sheet set view models and unregisters from messages
    /// </summary>
    private void releaseResources()
    {
      newSheetSet?.Dispose();
      editSheetSet?.Dispose();
      m_selfChange = false;
      Messenger.Default.UnRegister(this);
    }
    /// <summary>
    /// Initalize dialog based on dialog data
    /// </summary>
    public void init(CRevSheetSetDialogData data)
    {
      // Init on going
      m_initOngoing = true;
      m_sheetSetDialogData = data;
      // Settings are read before the child view models are initialised, so they build their
      // columns from the current parameter selection.
      m_sheetSetDialogData.readSettings();
      newSheetSet.init(data);
      editSheetSet.init(data);
      m_initOngoing = false;
    }
    /// <summary>
    /// Custom message handler
    /// </summary>
    /// <param name="msg"></param>
    public virtual void HandleMessage(GenericMessage<CRevParameterValueChangeMsgData> msg)
    {
      if (!InUse) return;
      if (null == msg) return;
      // The guards stop re-entry: the handler itself writes sheet values, which would raise
      // further change messages, and it also ignores changes raised while init or the parameter
      // refresh after settings is running.
      if (m_selfChange) return;
      if (m_initOngoing) return;
      if (m_initParameters) return;
      // m_selfChange is cleared only at the end of the handler, so an exception thrown before that
      // point leaves every later message ignored until releaseResources runs.
      m_selfChange = true;

      // Fetch the selected parameter control
      var sender = msg.Sender as CRevSheetManagerParameterItemVM;

      // Fetch the sheet(s) that has been created or edited
      List<CRevSheetInfoVM> sheets = null;
      // Mode 0 is the new sheet set and any other value is edit mode, which matches the mode
      // checks in canOkClickedExecute.
      if (sheetManagerMode == 0) sheets = newSheetSet.selectedSheets();
      else sheets = editSheetSet.selectedSheets();

      // If we have multiple sheets selected then modify the content
      // of the other sheets
      var messageData = msg.Content;
      // A change is copied to the other sheets only when more than one sheet is selected; with one
      // sheet, the edited control has already changed that sheet.
      if (sheets.Count > 1)
      {
        foreach (var sheet in sheets)
        {
          if (null != sender)
          {
            if (sheet.parameters.Count > 0)
            {
              int index = 0;
              // The index is found by matching Text1 against the sender's Text1. If no parameter
              // matches, index ends up equal to Count and the indexer below throws, so every
              // selected sheet must carry the same parameter set.
              foreach (var p in sheet.parameters)
              {
                if (p.Text1 == sender.Text1) break;
                index++;
              }
              if (messageData.type == MessageValueType.stringParameter)
                sheet.parameters[index].value = messageData.stringValue;
              else if (messageData.type == MessageValueType.booleanParameter)
                sheet.parameters[index].isChecked = messageData.booleanValue;
            }
          }
          else if (messageData.type == MessageValueType.sheetName)
          {
            sheet.sheetName = messageData.stringValue;
          }
        }
      }

      // Validate sheet information
      if (sheetManagerMode == 1)
      {
        if (messageData.type == MessageValueType.sheetNumber ||
            messageData.type == MessageValueType.sheetName)
        {
          // If sheet number has been changed then we need to update all
          // other sheets as well
          editSheetSet.validateSheets();
        }
        // Check again if there is something that needs to be shown
        editSheetSet.checkAllEditedSheets();
      }
      else
      {
        if (messageData.type == MessageValueType.sheetNumber ||
            messageData.type == MessageValueType.sheetName)
          newSheetSet.validateSheets();
      }
      m_selfChange = false;
    }
    /// <summary>
    /// Handles the settings clicked execution
    /// </summary>
    /// <param name="obj"></param>
    protected void settings(object obj)
    {
      // Fetch all sheet parameters from the sheet set template
      CRevParameterDataProvider pdp = new CRevParameterDataProvider(m_sheetSetDialogData.document);
      var parameterIds = pdp.fetchAllParameters(m_sheetSetDialogData.sheetSetData.templateSheet);
      var parameters = pdp.parametersById(parameterIds);

      // Init available parameters
      List<Autodesk.Revit.DB.Parameter> availableParameters = new List<Autodesk.Revit.DB.Parameter>();
      foreach (var parameter in parameters)
      {
        // Only shared parameters whose paramId is one of the listed values are skipped, along with
        // the two built-in ids below; read-only, element id and valueless parameters are also left
        // out, since they cannot be typed in.
        using (CParameter param = new CParameter(parameter))
        {
          {
            // Filter out sheet, sheet number and sheet name from the list
            if (parameter.IsShared)
            {
              CSharedParameter shared = new CSharedParameter(parameter);
              if (shared.magiDefinition.paramId == 2067)
              {
                continue;
              }
              if (shared.magiDefinition.paramId == 2238)
              {
                continue;
              }
              if (shared.magiDefinition.paramId == 2245)
              {
                continue;
              }
              if (shared.magiDefinition.paramId == 2242)
              {
                continue;
              }
              if (shared.magiDefinition.paramId == 2240)
              {
                continue;
              }
            }
            if (ElemId.GetValue(parameter.Id) == -1007400L)
            {
              continue;
            }
            if (ElemId.GetValue(parameter.Id) == -1007401L)
            {
              continue;
            }
            if (parameter.IsReadOnly == true)
            {
              continue;
            }
            if (parameter.StorageType == StorageType.ElementId)
            {
              continue;
            }
            if (parameter.StorageType == StorageType.None)
            {
              continue;
            }
            // Only parameters belonging to an instance element are offered; a parameter with no
            // element is dropped.
            if (parameter.Element != null)
            {
              if (ElementBase.IsInstance(parameter.Element) == true)
              {
                availableParameters.Add(parameter);
              }
            }
          }
        }
      }

      // Show settings dialog for parameter selection
      m_sheetSetDialogData.readSettings();
      settingsDlg = new CRevSheetManagerSettingsVM(m_sheetSetDialogData.parametersReference, availableParameters);
      settingsDlg.Tittle = CRevString.localStr(50550, "Sheet Manager Settings");
      // Opening the dialog this way is expected to block, because DialogResult is read straight
      // afterwards.
      settingsDlg.IsOpen = true;
      if (settingsDlg.DialogResult == 1)
      {
        m_sheetSetDialogData.saveSettings(settingsDlg.selectedParametersReference);

        // Modify the UI based on changed settings data
        newSheetSet.createDynamicDataGridColumns(true);
        editSheetSet.createDynamicDataGridColumns(false);
        // m_initParameters stays set while both sheet sets refresh, so the value changes they
        // raise are not copied between sheets.
        m_initParameters = true;
        newSheetSet.refreshParameters();
        editSheetSet.refreshParameters();
        // Notify modification co various dialog parameters
        m_initParameters = false;

        // Check if the modified parameters will affect on the dialog data
        editSheetSet.checkAllEditedSheets();
      }
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Returns true if settings can be pressed
    /// </summary>
    /// <returns></returns>
    protected bool canSettingsClickedExecute(object obj)
    {
      // When the dialog is not in use, these checks return true (settings here, OK in
      // canOkClickedExecute) rather than false, unlike canOkCmdExecute.
      if (!InUse) return true;
      // Settings need a template sheet, because the parameter list is read from it.
      if (m_sheetSetDialogData.sheetSetData == null) return false;
      if (m_sheetSetDialogData.sheetSetData.templateSheet == null) 
      { 
        GC.KeepAlive(this);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Returns if the Ok clicked can be pressed
    /// </summary>
    /// <returns></returns>
    protected virtual bool canOkClickedExecute(object dmy)
    {
      if (!InUse) return true;
      if (sheetManagerMode == 0)
      {
        if (true == newSheetSet.hasFatalError) 
        { 
          GC.KeepAlive(this);
          return false;
        }
      }
      else
      {
        if (true == editSheetSet.hasFatalError) 
        { 
          GC.KeepAlive(this);
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Fetches sheet view data (if changed)
    /// </summary>
    /// <param name="sheet"></param>
    /// <param name="oldViews"></param>
    /// <param name="newViews"></param>
    /// <returns></returns>
    protected List<CRevSheetViewData> fetchViewsData(ViewSheet sheet, List<ElementId> oldViews, List<View> newViews)
    {
      var data = new List<CRevSheetViewData>();
      // fetched is shared across every fetchLocation call in this pass, so each call can see which
      // locations were already taken.
      var fetched = new List<ElementId>();
      // First fetch new views data
      for (int i = 0; i < oldViews.Count; i++)
      {
        var oldViewId = oldViews[i];
        if (oldViewId == ElementId.InvalidElementId) continue;

        // Ids that are invalid or no longer resolve to an element are skipped without being
        // recorded.
        var oldViewElement = sheet.Document.GetElement(oldViewId);
        if (oldViewElement == null) continue;

        View oldView = (View)oldViewElement;
        View newView = null;
        if (newViews != null)
          newView = newViews[i];

        // If the view has been changed into new
        // Or if viewport should be deleted
        if ((newView != null && oldView.Id != newView.Id) ||
            newView == null)
        {
          // Add to data
          var sheetViewData = new CRevSheetViewData(oldView, newView);
          sheetViewData.fetchLocation(sheet, m_sheetSetDialogData, fetched);
          data.Add(sheetViewData);
        }
      }
      GC.KeepAlive(this);
      return data;
    }
    #region IDisposable Support
    /// <summary>
    /// This code added to correctly implement the disposable pattern.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Managed cleanup runs only from Dispose(); releaseResources disposes both sheet set view
      // models and unregisters from the messenger.
      if (disposing)
      {
        // Release resources
        releaseResources();
      }
    }
    /// <summary>
    /// Action to call Dispose without parameters
    /// </summary>
    public sealed override void Dispose()
    {
      this.Dispose(true);
      System.GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion IDisposable Support
    #endregion
  }
}
