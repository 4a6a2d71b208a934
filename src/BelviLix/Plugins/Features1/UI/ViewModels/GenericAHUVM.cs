/*
 * Drives the dialog for editing a generic air handling unit. It wraps one GenericAHUData object
 * that the bound properties read and write in place, and keeps four connection view models, a
 * classification browser and a 3D preview in step with it. Size changes, connection checkbox
 * changes and each connection view model's UpdateEvent rebuild the preview through
 * UpdateGeometryModel. Size edits turn red markers on or off, and these feed IfValidParams; OK
 * checks the name and size again before closing with a true result. Commands that pick elements in
 * the Revit model hide the window during the pick and reopen it modally afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.Views;
using SelvaLin;
using NorroVan;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
  /// <summary>
  /// Inherits OnPropertyChanged from CBaseViewModel. Every setter here passes the property name as
  /// a string literal, so renaming a property means changing that string too.
  /// </summary>
  internal class GenericAHUVM : CBaseViewModel
  {
  #region private attributions
    /// <summary>
    /// Window driven by this view model. It is hidden while the user picks in the model, shown
    /// again with ShowDialog, and closed with a DialogResult by OK and Cancel.
    /// </summary>
    private Window m_myWnd;

    private UIDocument m_uiDoc;

    /// <summary>
    /// Data object that every bound property reads and writes in place. EditExistAHUBtn_Click
    /// replaces it with a picked unit's data and then calls InitSystemConnectionData, so the
    /// connection view models are created again from the new object.
    /// </summary>
    private GenericAHUData m_genericAHUData;

    /// <summary>
    /// excel模板的路径
    /// </summary>
    private string m_excelTemplate;

    /// <summary>
    /// One of four connection view models, each built from its matching connection in
    /// m_genericAHUData and subscribed so that its UpdateEvent redraws the preview.
    /// </summary>
    private GenericAHUConnectionVM m_OutdoorAirVM;

    private GenericAHUConnectionVM m_SupplyAirVM;

    private GenericAHUConnectionVM m_ExtractAirVM;

    private GenericAHUConnectionVM m_ExhaustAirVM;

    /// <summary>
    /// Starts true and is set false once EditExistAHUBtn_Click loads an existing unit; exposed
    /// through IsShowNCCSelectBtn.
    /// </summary>
    private bool m_IsShowNCCSelectBtn = true;

    /// <summary>
    /// Browse box that shows the classification text; its button runs
    /// NationalClassificationButtonCmd.
    /// </summary>
    private CRevBrowseEditAndButtonVM m_NationalClassificationBrowser;

    /// <summary>
    /// The four command fields are created in initCommandData and handed out through the ICommand
    /// properties below.
    /// </summary>
    public RelayCommand m_OnOkCommand;

    public RelayCommand m_OnCancelCommand;

    public RelayCommand m_ExportToExcelCommand;

    public RelayCommand m_EditExistAHUCommand;

    /// <summary>
    /// Selected connection tab: 0 outdoor, 1 supply, 2 extract, 3 exhaust, and 4 when no connection
    /// is checked (see UpdateCurrentTabIndexByCheckBox).
    /// </summary>
    private int m_tabIndex;

    /// <summary>
    /// Current preview. Each UpdateGeometryModel call disposes its Geometry and replaces it.
    /// </summary>
    private CGeometryModel m_AHUModelGeo;

    private Visibility m_LengthRedVisible = Visibility.Hidden;    // The Red spot of Length textbox on AHU data 

    private Visibility m_WidthRedVisible = Visibility.Hidden;    // The Red spot of Width textbox on AHU data

    private Visibility m_HeightRedVisible = Visibility.Hidden;    // The Red spot of Height textbox on AHU data
    #endregion
    
    /// <summary>
    /// 构造函数
    /// </summary>
    public GenericAHUVM(GenericAHUData genericAHUData,string excelTemplate, UIDocument uiDoc, Window myWnd)
    {
      // Fields are assigned through their backing members, not the properties, so no red-marker
      // check or connection update runs during construction. The size setters later call into the
      // connection view models that are created below.
      m_myWnd = myWnd;
      m_uiDoc = uiDoc;
      m_genericAHUData = genericAHUData;
      m_excelTemplate = excelTemplate;
      // Made here, in the command's API context, for the classification update it queues.
      ExternalEventHelper = new NorroVan.Utils.ExternalEventHelper(uiDoc.Application);
      initCommandData();
      InitSystemConnectionData();

      // First call: m_AHUModelGeo is still null here, so this model gets RestZoom true.
      UpdateGeometryModel();
    }

    /// <summary>
    /// Returns the live data object. It includes edits made through the bound properties and, after
    /// EditExistAHUBtn_Click, holds the picked unit's data.
    /// </summary>
    public GenericAHUData GetGenericAHUData()
    {
      return m_genericAHUData;
    }

    /// <summary>
    /// Builds the four connection view models, the classification browser and the UpdateToProject
    /// command from the current m_genericAHUData. It runs from the constructor and again after an
    /// existing unit is loaded, and each call replaces all of these objects.
    /// </summary>
    private void InitSystemConnectionData()
    {
      m_OutdoorAirVM = new GenericAHUConnectionVM(m_genericAHUData.OutdoorAirConnection,
        m_genericAHUData, m_uiDoc, m_myWnd);
      m_OutdoorAirVM.UpdateEvent += UpdateGeometryModel;

      m_SupplyAirVM = new GenericAHUConnectionVM(m_genericAHUData.SupplyAirConnection,
        m_genericAHUData, m_uiDoc, m_myWnd);
      m_SupplyAirVM.UpdateEvent += UpdateGeometryModel;

      m_ExtractAirVM = new GenericAHUConnectionVM(m_genericAHUData.ExtractAirConnection,
        m_genericAHUData, m_uiDoc, m_myWnd);
      m_ExtractAirVM.UpdateEvent += UpdateGeometryModel;

      m_ExhaustAirVM = new GenericAHUConnectionVM(m_genericAHUData.ExhaustAirConnection,
        m_genericAHUData, m_uiDoc, m_myWnd);
      m_ExhaustAirVM.UpdateEvent += UpdateGeometryModel;

      // The browser starts with empty text. The text is filled only when the data already carries
      // a classification GUID.
      m_NationalClassificationBrowser = new CRevBrowseEditAndButtonVM(string.Empty,
        new RelayCommand(p =>
        {
          NationalClassificationButtonCmd();
        }));
      m_NationalClassificationBrowser.ButtonText = "...";
      m_NationalClassificationBrowser.IsTextBoxTransparent = true;
      m_NationalClassificationBrowser.TextWidth = 260;
      m_NationalClassificationBrowser.ButtonWidth = 25;
      string classificationGuid = m_genericAHUData.ClassificationGuid;
      if (!string.IsNullOrEmpty(classificationGuid))
      {
        // Passing null makes SetNationalClassificationText fetch the document itself.
        SetNationalClassificationText(null, classificationGuid);
      }

      UpdateToProject = new RelayCommand(UpdateToProjectCmd);
    }

    /// <summary>
    /// Opens classification selection, starting from the unit's current GUID or from an empty
    /// string when none is set. Only a NoActiveClassification failure shows a message. Other
    /// failures return silently and leave both the text and the GUID unchanged.
    /// </summary>
    private void NationalClassificationButtonCmd()
    {
      CRevDocument rdoc = CRevDocument.get(m_uiDoc.Document);

      string s_classifGuid = string.Empty;
      if (!string.IsNullOrEmpty(m_genericAHUData.ClassificationGuid))
      {
        s_classifGuid = m_genericAHUData.ClassificationGuid;
      }

      CRevClassificationHandler.AdditionalErrorCodes errCode = CRevClassificationHandler.AdditionalErrorCodes.None;
      int cid = m_genericAHUData.PartClassId;
      // s_classifGuid is passed by ref, so on success it holds the newly chosen GUID.
      bool i_select_result =
        CRevClassificationHandler.selectClassification(rdoc, cid, false, ref s_classifGuid, false, out errCode);
      if (!i_select_result)
      {
        if (errCode == CRevClassificationHandler.AdditionalErrorCodes.NoActiveClassification)
        {
          CRevUIUtils.errMsg(71220,
            "There is no active classification available. Define active classification for the dataset.");
        }
      }
      else
      {
        // Reuses the document already fetched above, so the callee does not look it up again.
        SetNationalClassificationText(rdoc, s_classifGuid);
      }
    }

    /// <summary>
    /// Resolves the GUID into classification strings for the unit's part class and shows
    /// shortNumber, longText and longNumber in the browser, separated by single spaces. It also
    /// writes the GUID into m_genericAHUData, so this is the point where a chosen classification
    /// becomes part of the unit's data.
    /// </summary>
    private void SetNationalClassificationText(CRevDocument rdoc, string classifGuid)
    {
      if (rdoc == null)
      {
        rdoc = CRevDocument.get(m_uiDoc.Document);
      }

      string s_name = string.Empty;
      string s_shortText = string.Empty;
      string s_shortNumber = string.Empty;
      string s_longNumber = string.Empty;
      string s_longText = string.Empty;

      int cid = m_genericAHUData.PartClassId;
      CRevClassificationHandler.getClassificationToString(rdoc, cid, classifGuid, out s_name, out s_shortText,
        out s_shortNumber, out s_longNumber, out s_longText);
      m_NationalClassificationBrowser.TextField = $"{s_shortNumber} {s_longText} {s_longNumber}";

      // Assigning the same object back goes through the property setter only to raise the
      // NationalClassificationBrowser change, so the view refreshes the text.
      NationalClassificationBrowser = m_NationalClassificationBrowser;

      m_genericAHUData.ClassificationGuid = classifGuid;
    }

    /// <summary>
    /// Writes the GUID into each instance's stored AHU data inside one transaction: it reads the
    /// data, sets ClassificationGuid and saves the data back. Null entries are skipped. Any
    /// exception rolls back every instance and is swallowed, so callers get no sign of failure.
    /// </summary>
    private void UpdateAHUDataForClassification(CRevDocument rdoc, List<FamilyInstance> listInstances,string classificationGuid)
    {
      using (Transaction trans = new Transaction(rdoc.document, "Update NCC"))
      {
        try
        {
          trans.Start();
          foreach (FamilyInstance instance in listInstances)
          {
            if (instance != null)
            {
              GenericAHUData data = GAHUDataUtility.GetGenericAHUData(instance);
              data.ClassificationGuid = classificationGuid;
              GAHUDataUtility.SaveGenericAHUData(instance, data);
            }
          }

          // Commits only while the transaction is still in the Started state.
          if (trans.GetStatus() == TransactionStatus.Started)
          {
            trans.Commit();
          }
        }
        catch (Exception)
        {
          trans.RollBack();
        }
      }
    }

    /// <summary>
    /// Lets the user pick units in the model and pushes this dialog's classification GUID to them.
    /// The window is hidden for the pick and shown again modally at the end. This also happens when
    /// the pick returns null, in which case nothing is updated.
    /// </summary>
    private void UpdateToProjectCmd(object param)
    {
      m_myWnd.Hide();

      CRevDocument rdoc = CRevDocument.get(m_uiDoc.Document);
      int cid = m_genericAHUData.PartClassId;

      // Collects the type (Symbol) of each picked instance. Two instances of the same type add
      // that type twice.
      List<FamilySymbol> listAHUs = new List<FamilySymbol>();
      List<FamilyInstance> listInstances =
        GAHUUtility.PickGAHUs(m_uiDoc, NorroVanRes.UI_PickGAHU_UpdateNCC);
      if (listInstances != null)
      {
        foreach (FamilyInstance instance in listInstances)
        {
          if (instance != null)
          {
            listAHUs.Add(instance.Symbol);
          }
        }

        CRevOperationResult result = new CRevOperationResult();
        // Classification parameters are updated on the collected types. Only when that succeeds is
        // the GUID also written into each instance's stored data.
        bool res = CRevClassificationHandler.updateClassificationParameters(rdoc, listAHUs, cid,
          m_genericAHUData.ClassificationGuid, true,
          CRevClassificationHandler.AdditionalPropsId.ClassificationName | CRevClassificationHandler
            .AdditionalPropsId.ClassificationListOrContainer, true, result, true);
        CRevResultMessage.ResultType resType = res ? CRevResultMessage.ResultType.Info : CRevResultMessage.ResultType.Error;
        if (res)
        {
          UpdateAHUDataForClassification(rdoc, listInstances,m_genericAHUData.ClassificationGuid);
        }

        // Adds one report line per collected type, marked Info on success and Error on failure, so
        // a failed update still lists every type.
        foreach (var item in listAHUs)
        {
          result.addResultMessage(
            CRevString.localStr(71242, "National classification shared parameters updated"), 71242, resType, item);
        }

        CRevResultReportView.show(m_uiDoc.Application, result, true);

        // The GUID is captured in a local, so the queued action uses the value from this moment
        // even if m_genericAHUData is later edited or replaced.
        string classifGuid = string.Copy(m_genericAHUData.ClassificationGuid);
        // Queues the same parameter update and instance write again through the external event
        // helper. It uses the same type list, instance list and result object.
        ExternalEventHelper.Invoke(m =>
        {
          {
            bool res2 = CRevClassificationHandler.updateClassificationParameters(rdoc, listAHUs, cid,
              classifGuid, true,
              CRevClassificationHandler.AdditionalPropsId.ClassificationName | CRevClassificationHandler
                .AdditionalPropsId.ClassificationListOrContainer, true, result, true);
            if (res2)
            {
              UpdateAHUDataForClassification(rdoc, listInstances,classifGuid);
            }
          }
        }, "");
      }

      m_myWnd.ShowDialog();
    }

    /// <summary>
    /// Created in InitSystemConnectionData, so a new command is made whenever that method runs.
    /// </summary>
    public RelayCommand UpdateToProject { get;private set; }

    /// <summary>
    /// initialize Commands
    /// </summary>
    private void initCommandData()
    {
      // Each command ignores its parameter and calls the matching click handler; only an execute
      // action is passed.
      m_OnOkCommand = new RelayCommand(param => this.OKBtn_Click());
      m_OnCancelCommand = new RelayCommand(param => this.CancelBtn_Click());
      m_ExportToExcelCommand = new RelayCommand(param => this.ExportToExcelBtn_Click());
      m_EditExistAHUCommand = new RelayCommand(param => this.EditExistAHUBtn_Click());
    }

    public ICommand OnOkCommand
    {
      get
      {
        return m_OnOkCommand;
      }
    }

    public ICommand OnCancelCommand
    {
      get
      {
        return m_OnCancelCommand;
      }
    }

    public ICommand ExportToExcelCommand
    {
      get
      {
        return m_ExportToExcelCommand;
      }
    }

    public ICommand EditExistAHUCommand
    {
      get
      {
        return m_EditExistAHUCommand;
      }
    }

    /// <summary>
    /// Returns false and shows a message for a null, empty or whitespace name, or for a name that
    /// holds any character of the set below; the message lists the whole set. For example, "AHU.1"
    /// fails on '.' while "AHU 1" passes.
    /// </summary>
    public bool CheckUnitName()
    {
      // 检查AHUName是否为空
      if (string.IsNullOrWhiteSpace(UnitName))
      {
        System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_AHUNameEmpty, "BelviLix");
        return false;
      }
      // 检查AHUName中是否包含字符{}[]<>~/|.:;?"'\*%
      var invalidChars = "{}[]<>~/|.:;?\"'\\*%";
      // Stops at the first invalid character found, so only one message is shown.
      for (int i = 0; i < invalidChars.Length; ++i)
      {
        if (UnitName.IndexOf(invalidChars[i]) >= 0)
        {
          var strInvalidChars = NorroVanRes.UI_AHUNameInvaid + " " + invalidChars;
          System.Windows.Forms.MessageBox.Show(strInvalidChars, "BelviLix");
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Length, Width and Height must each lie in 500..20000 inclusive. For Length 450 and Width
    /// 600, only the length marker turns visible, one message is shown and false is returned. This
    /// method only turns markers on; the size setters are what hide them again.
    /// </summary>
    public bool CheckGAHUSize()
    {
      if (Length < 500 || Length > 20000 || 
        Width < 500 || Width > 20000 || 
        Height < 500 || Height > 20000  )
      {
        // set the Red spot of wrong size textbox to visible
      if (Length < 500 || Length > 20000)
        {
          LengthRedVisible = Visibility.Visible;
        }
      if (Width < 500 || Width > 20000)
        {
          WidthRedVisible = Visibility.Visible;
        }
      if (Height < 500 || Height > 20000)
        {
          HeightRedVisible = Visibility.Visible;
        }
        System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_AHUSizeOutRange, "BelviLix");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Triggered after "OK" button is Clicked
    /// </summary>
    public void OKBtn_Click()
    {
      // The name is checked first. When it fails, the size markers are not refreshed.
      if (!CheckUnitName())
      {
        return;
      }
      if (!CheckGAHUSize())
      {
        return;
      }
      // DialogResult is set before Close, so the caller of ShowDialog sees true; Cancel does the
      // same with false.
      m_myWnd.DialogResult = true;
      m_myWnd.Close();
    }

    /// <summary>
    /// Triggered after "Cancel" button is Clicked
    /// </summary>
    public void CancelBtn_Click()
    {
      m_myWnd.DialogResult = false;
      m_myWnd.Close();
    }

    /// <summary>
    /// Fills the label dictionary handed to GAHUExport, keyed by GAHUExportLabel names and mapped
    /// to localized resource text. Dictionary.Add throws on a repeated key, so the target must not
    /// already hold these keys; ExportToExcelBtn_Click passes a new dictionary each time. A null
    /// dictionary is ignored.
    /// </summary>
    private void InitExportLableStrings(Dictionary<string, string> excelLableStrs)
    {
      if (excelLableStrs == null)
      {
        return;
      }

      excelLableStrs.Add(GAHUExportLabel.ReportTitle, NorroVanRes.AHUExcel_ReportTitle);
      excelLableStrs.Add(GAHUExportLabel.LabelProjectInformation, NorroVanRes.AHUExcel_LabelProjectInformation);
      excelLableStrs.Add(GAHUExportLabel.LabelGAHU, NorroVanRes.AHUExcel_LabelGAHU);
      excelLableStrs.Add(GAHUExportLabel.LabelGAHUEquiptment, NorroVanRes.AHUExcel_LabelGAHUEquiptment);
      excelLableStrs.Add(GAHUExportLabel.LabelGAHUPosition, NorroVanRes.AHUExcel_LabelGAHUPosition);
      excelLableStrs.Add(GAHUExportLabel.LabelGAHUView, NorroVanRes.AHUExcel_LabelGAHUView);
      excelLableStrs.Add(GAHUExportLabel.LabelProjectName, NorroVanRes.AHUExcel_LabelProjectName);
      excelLableStrs.Add(GAHUExportLabel.LabelClientName, NorroVanRes.AHUExcel_LabelClientName);
      excelLableStrs.Add(GAHUExportLabel.LabelProjectAddress, NorroVanRes.AHUExcel_LabelProjectAddress);
      excelLableStrs.Add(GAHUExportLabel.LabelDate, NorroVanRes.AHUExcel_LabelDate);
      excelLableStrs.Add(GAHUExportLabel.LabelProjectNumber, NorroVanRes.AHUExcel_LabelProjectNumber);
      excelLableStrs.Add(GAHUExportLabel.LabelAuthor, NorroVanRes.AHUExcel_LabelAuthor);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUName, NorroVanRes.AHUExcel_LabelAHUName);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUWidth, NorroVanRes.AHUExcel_LabelAHUWidth);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUDepth, NorroVanRes.AHUExcel_LabelAHUDepth);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUHeight, NorroVanRes.AHUExcel_LabelAHUHeight);
      excelLableStrs.Add(GAHUExportLabel.LabelOutdoorAir, NorroVanRes.AHUExcel_LabelOutdoorAir);
      excelLableStrs.Add(GAHUExportLabel.LabelSupplyAir, NorroVanRes.AHUExcel_LabelSupplyAir);
      excelLableStrs.Add(GAHUExportLabel.LabelExtractAir, NorroVanRes.AHUExcel_LabelExtractAir);
      excelLableStrs.Add(GAHUExportLabel.LabelExhaustAir, NorroVanRes.AHUExcel_LabelExhaustAir);
      excelLableStrs.Add(GAHUExportLabel.LabelConnectionSize, NorroVanRes.AHUExcel_LabelConnectionSize);
      excelLableStrs.Add(GAHUExportLabel.LabelConnectionPressureDrop, NorroVanRes.AHUExcel_LabelConnectionPressureDrop);
      excelLableStrs.Add(GAHUExportLabel.LabelConnectionFlow, NorroVanRes.AHUExcel_LabelConnectionFlow);
      // The flow unit label is a literal, not a resource: "m3/h" for M3H and "L/s" for any other
      // unit.
      if (m_genericAHUData.FlowUnit == FlowUnitEnum.M3H)
      {
        excelLableStrs.Add(GAHUExportLabel.LabelConnectionFlowUnit, "m3/h");
      }
      else
      {
        excelLableStrs.Add(GAHUExportLabel.LabelConnectionFlowUnit, "L/s");
      }
      excelLableStrs.Add(GAHUExportLabel.LabelZoneheater, NorroVanRes.AHUExcel_LabelZoneheater);
      excelLableStrs.Add(GAHUExportLabel.LabelFiltersection, NorroVanRes.AHUExcel_LabelFiltersection);
      excelLableStrs.Add(GAHUExportLabel.LabelSilenser, NorroVanRes.AHUExcel_LabelSilenser);
      excelLableStrs.Add(GAHUExportLabel.LabelDamper, NorroVanRes.AHUExcel_LabelDamper);
      excelLableStrs.Add(GAHUExportLabel.LabelOther, NorroVanRes.AHUExcel_LabelOther);
      excelLableStrs.Add(GAHUExportLabel.LabelCommonHeatexchanger, NorroVanRes.AHUExcel_LabelCommonHeatexchanger);
      excelLableStrs.Add(GAHUExportLabel.LabelCommonHeater, NorroVanRes.AHUExcel_LabelCommonHeater);
      excelLableStrs.Add(GAHUExportLabel.LabelCommonCooling, NorroVanRes.AHUExcel_LabelCommonCooling);
      excelLableStrs.Add(GAHUExportLabel.LabelCommonInspection, NorroVanRes.AHUExcel_LabelCommonInspection);
      excelLableStrs.Add(GAHUExportLabel.LabelCommonControlsystem, NorroVanRes.AHUExcel_LabelCommonControlsystem);
      excelLableStrs.Add(GAHUExportLabel.LabelCommonOther, NorroVanRes.AHUExcel_LabelCommonOther);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSide, NorroVanRes.AHUExcel_LabelAHUSide);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUPlace, NorroVanRes.AHUExcel_LabelAHUPlace);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSideLeft, NorroVanRes.AHUExcel_LabelAHUSideLeft);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSideRight, NorroVanRes.AHUExcel_LabelAHUSideRight);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSideFront, NorroVanRes.AHUExcel_LabelAHUSideFront);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSideBack, NorroVanRes.AHUExcel_LabelAHUSideBack);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSideTop, NorroVanRes.AHUExcel_LabelAHUSideTop);
      excelLableStrs.Add(GAHUExportLabel.LabelAHUSideBottom, NorroVanRes.AHUExcel_LabelAHUSideBottom);
    }

    /// <summary>
    /// Exports the current data to an .xlsx file chosen by the user, with the file name defaulting
    /// to the unit name. It stops with a message when the template file is missing and stops
    /// quietly when the save dialog is cancelled. On success it opens Explorer on the folder of the
    /// written file.
    /// </summary>
    public void ExportToExcelBtn_Click()
    {
      if (!File.Exists(m_excelTemplate))
      {
        System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_CannotFindExcelTemplate,
          "BelviLix");
        return;
      }
      string s_unitName = UnitName;

      SaveFileDialog dlgSave = new SaveFileDialog();
      dlgSave.Filter = "Excel file|*.xlsx";
      dlgSave.FileName = s_unitName;
      dlgSave.FilterIndex = 1;
      dlgSave.RestoreDirectory = true;
      if (DialogResult.OK != dlgSave.ShowDialog())
      {
        return;
      }

      string excelFilename = null;
      excelFilename = dlgSave.FileName.ToString();

      if (excelFilename == null)
      {
        return;
      }

      Dictionary<string, string> paramKeyValues = new Dictionary<string, string>();
      InitExportLableStrings(paramKeyValues);

      GAHUExport export = new GAHUExport(m_uiDoc, m_genericAHUData, paramKeyValues);
      if (export.ExportExcel(m_excelTemplate, excelFilename))
      {
        // The folder is everything before the last backslash; for example, a\b\c.xlsx gives a\b.
        string filePath = excelFilename.Substring(0, excelFilename.LastIndexOf("\\"));
        Process.Start("explorer.exe", filePath);
      }
      else
      {
        System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_GAHUExcelExportFailed,
          "BelviLix");
      }
    }

    #region External DB Click Button Command

    /// <summary>
    /// Loads an existing unit picked in the model into the dialog. The pick must be a unique family
    /// instance with stored AHU data; otherwise a message is shown and the dialog keeps its current
    /// data. The window is shown modally again in every case.
    /// </summary>
    public void EditExistAHUBtn_Click()
    {
      m_myWnd.Hide();
      // Pick GAHU
      FamilyInstance pickedGAHU = GAHUUtility.PickSingleGAHU(m_uiDoc, NorroVanRes.UI_PickGAHU);
      // If picked GenericAHU is not null
      if (pickedGAHU != null)
      {
        // Whether the GAHU is unique
        if (GAHUUtility.IsUniqueFamilyInstance(pickedGAHU))
        {
          // Null means the instance carries no stored AHU data.
          GenericAHUData data = GAHUDataUtility.GetGenericAHUData(pickedGAHU);
          if (data == null)
          {
            System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_NoGAHUWarning,
              "BelviLix");
          }
          else
          {
            // The data is swapped first, then InitSystemConnectionData rebuilds the dependent view
            // models from it. Only after that are the notifications raised, so the bindings read
            // the new objects.
            m_genericAHUData = data;
            // Hides the classification select button once a unit has been loaded.
            m_IsShowNCCSelectBtn = false;
            InitSystemConnectionData();
            OnPropertyChanged("UnitName");
            OnPropertyChanged("Description");
            OnPropertyChanged("Length");
            OnPropertyChanged("Width");
            OnPropertyChanged("Height");

            OnPropertyChanged("Length");

            OnPropertyChanged("OutdoorAirVM");
            OnPropertyChanged("SupplyAirVM");
            OnPropertyChanged("ExtractAirVM");
            OnPropertyChanged("ExhaustAirVM");

            OnPropertyChanged("IfOutdoorAir");
            OnPropertyChanged("IfSupplyAir");
            OnPropertyChanged("IfExtractAir");
            OnPropertyChanged("IfExhaustAir");

            OnPropertyChanged("IfOutdoorAirEnable");
            OnPropertyChanged("IfSupplyAirEnable");
            OnPropertyChanged("IfExtractAirEnable");
            OnPropertyChanged("IfExhaustAirEnable");

            OnPropertyChanged("IfHeatExchangerCommon");
            OnPropertyChanged("HeatExchangerCommon");
            OnPropertyChanged("IfHeaterCommon");
            OnPropertyChanged("HeaterCommon");
            OnPropertyChanged("IfCoolingCommon");
            OnPropertyChanged("CoolingCommon");
            OnPropertyChanged("IfInspectionCommon");
            OnPropertyChanged("InspectionCommon");
            OnPropertyChanged("IfControlSystemCommon");
            OnPropertyChanged("ControlSystemCommon");
            OnPropertyChanged("OtherCommon");

            OnPropertyChanged("NationalClassificationBrowser");
            OnPropertyChanged("IsShowNCCSelectBtn");

            // Selects tab 1 when supply is checked; otherwise the first checked connection, or 4
            // when none is checked.
            UpdateCurrentTabIndexByCheckBox(AHUSystemEnum.SupplyAir);

            // Redraws from the loaded data. m_AHUModelGeo already exists here, so RestZoom is
            // false.
            UpdateGeometryModel();
          }
        }
        else
        {
         System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_NotUniqueGAHU,
            "BelviLix");
        }
      }
      m_myWnd.ShowDialog();
    }
    #endregion

    #region General Parameters

    /// <summary>
    /// the Name of the AHU
    /// ex:小会议室西侧风机盘管
    /// </summary>
    public string UnitName
    {
      get
      {
        return m_genericAHUData.UnitName;
      }
      set
      {
        // Writes straight into the data object. The name is validated only by CheckUnitName when
        // OK is pressed.
        m_genericAHUData.UnitName = value;
        OnPropertyChanged("UnitName");
      }
    }

    /// <summary>
    /// the description of the ahu
    /// </summary>
    public string Description
    {
      get
      {
        return m_genericAHUData.Description;
      }
      set
      {
        m_genericAHUData.Description = value;
        OnPropertyChanged("Description");
      }
    }

    /// <summary>
    /// True when none of the three size markers is visible. Each marker setter raises this property
    /// too, so bindings re-evaluate it.
    /// </summary>
    public bool IfValidParams
    {
      get
      {
        return LengthRedVisible != Visibility.Visible && WidthRedVisible != Visibility.Visible && HeightRedVisible != Visibility.Visible;
      }
    }

    /// <summary>
    /// Check the range of size of AHU.
    /// Returns FALSE if it is out of range, TRUE if it is not.
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    private bool CheckSizeRange(int size)
    {
      // Uses the same inclusive bounds as CheckGAHUSize: 500 and 20000 pass, while 499 and 20001
      // fail.
      if(size < 500||size > 20000)
      {
        return false;  // Size out of range
      }
      return true;
    }

    /// <summary>
    /// Setter order: store the value, notify, redraw the preview, set or clear the red marker, then
    /// call UpdateGenericAHUSideEnable(true) on all four connection view models. Width and Height
    /// follow the same order. The setter dereferences the connection view models, which the
    /// constructor creates before returning.
    /// </summary>
    public int Length
    {
      get
      {
        return m_genericAHUData.Length;
      }
      set
      {
        m_genericAHUData.Length = value;
        OnPropertyChanged("Length");

        // Redraws before the range check, so an out-of-range size is still drawn.
        UpdateGeometryModel();

       // Close the Red spot of Length textbox if length is valid value
        if (!CheckSizeRange(value))
        {
          LengthRedVisible = Visibility.Visible;
        }
        else
        {
          LengthRedVisible = Visibility.Hidden;
        }

        m_OutdoorAirVM.UpdateGenericAHUSideEnable(true);
        m_SupplyAirVM.UpdateGenericAHUSideEnable(true);
        m_ExtractAirVM.UpdateGenericAHUSideEnable(true);
        m_ExhaustAirVM.UpdateGenericAHUSideEnable(true);
      }
    }

    /// <summary>
    /// The Red spot of Lenth textbox on GenericAHUView
    /// </summary>
    public Visibility LengthRedVisible
    {
      // Raises IfValidParams as well, since that value is derived from the three markers.
      get
      {
        return m_LengthRedVisible;
      }
      set
      {
        m_LengthRedVisible = value;
        OnPropertyChanged("LengthRedVisible");
        OnPropertyChanged("IfValidParams");
      }
    }

    public int Width
    {
      get
      {
        return m_genericAHUData.Width;
      }
      set
      {
        m_genericAHUData.Width = value;
        OnPropertyChanged("Width");

        UpdateGeometryModel();

        // Close the Red spot of Width textbox if width is valid value
        if (!CheckSizeRange(value))
        {
          WidthRedVisible = Visibility.Visible;
        }
        else
        {
          WidthRedVisible = Visibility.Hidden;
        }

        m_OutdoorAirVM.UpdateGenericAHUSideEnable(true);
        m_SupplyAirVM.UpdateGenericAHUSideEnable(true);
        m_ExtractAirVM.UpdateGenericAHUSideEnable(true);
        m_ExhaustAirVM.UpdateGenericAHUSideEnable(true);
      }
    }

    /// <summary>
    /// The Red spot of Width textbox on GenericAHUView
    /// </summary>
    public Visibility WidthRedVisible
    {
      get
      {
        return m_WidthRedVisible;
      }
      set
      {
        m_WidthRedVisible = value;
        OnPropertyChanged("WidthRedVisible");
        OnPropertyChanged("IfValidParams");
      }
    }

    public int Height
    {
      get
      {
        return m_genericAHUData.Height;
      }
      set
      {
        m_genericAHUData.Height = value;
        OnPropertyChanged("Height");

        UpdateGeometryModel();

        // Close the Red spot of Height textbox if height is valid value
        if (!CheckSizeRange(value))
        {
          HeightRedVisible = Visibility.Visible;
        }
        else
        {
          HeightRedVisible = Visibility.Hidden;
        }

        m_OutdoorAirVM.UpdateGenericAHUSideEnable(true);
        m_SupplyAirVM.UpdateGenericAHUSideEnable(true);
        m_ExtractAirVM.UpdateGenericAHUSideEnable(true);
        m_ExhaustAirVM.UpdateGenericAHUSideEnable(true);
      }
    }

    /// <summary>
    /// The Red spot of Height textbox on GenericAHUView
    /// </summary>
    public Visibility HeightRedVisible
    {
      get
      {
        return m_HeightRedVisible;
      }
      set
      {
        m_HeightRedVisible = value;
        OnPropertyChanged("HeightRedVisible");
        OnPropertyChanged("IfValidParams");
      }
    }

    /// <summary>
    /// Setting a new view model only swaps the reference and notifies. Unlike the view models made
    /// in InitSystemConnectionData, it is not subscribed to UpdateEvent here.
    /// </summary>
    public GenericAHUConnectionVM OutdoorAirVM
    {
      get
      {
        return m_OutdoorAirVM;
      }
      set
      {
        m_OutdoorAirVM = value;
        OnPropertyChanged("OutdoorAirVM");
      }
    }

    public GenericAHUConnectionVM SupplyAirVM
    {
      get
      {
        return m_SupplyAirVM;
      }
      set
      {
        m_SupplyAirVM = value;
        OnPropertyChanged("SupplyAirVM");
      }
    }

    public GenericAHUConnectionVM ExtractAirVM
    {
      get
      {
        return m_ExtractAirVM;
      }
      set
      {
        m_ExtractAirVM = value;
        OnPropertyChanged("ExtractAirVM");
      }
    }
    public GenericAHUConnectionVM ExhaustAirVM
    {
      get
      {
        return m_ExhaustAirVM;
      }
      set
      {
        m_ExhaustAirVM = value;
        OnPropertyChanged("ExhaustAirVM");
      }
    }

    public CRevBrowseEditAndButtonVM NationalClassificationBrowser
    {
      get
      {
        return m_NationalClassificationBrowser;
      }
      set
      {
        m_NationalClassificationBrowser = value;
        OnPropertyChanged("NationalClassificationBrowser");
      }
    }

    public bool IsShowNCCSelectBtn
    {
      get
      {
        return m_IsShowNCCSelectBtn;
      }
      set
      {
        m_IsShowNCCSelectBtn = value;
        OnPropertyChanged("IsShowNCCSelectBtn");
      }
    }

    /// <summary>
    /// Checking or unchecking moves the selected tab through UpdateCurrentTabIndexByCheckBox before
    /// the preview is redrawn. The other three connection flags behave the same way.
    /// </summary>
    public bool IfOutdoorAir
    {
      get
      {
        return m_genericAHUData.IfOutdoorAir;
      }
      set
      {
        m_genericAHUData.IfOutdoorAir = value;
        OnPropertyChanged("IfOutdoorAir");

        UpdateCurrentTabIndexByCheckBox(AHUSystemEnum.OutdoorAir);

        UpdateGeometryModel();
      }
    }

    /// <summary>
    /// Reads whether the outdoor connection may be changed. The setter stores nothing and only
    /// raises the change, so bindings re-read IfCanModified; the other three Enable properties work
    /// the same way.
    /// </summary>
    public bool IfOutdoorAirEnable
    {
      get
      {
        return m_genericAHUData.OutdoorAirConnection.IfCanModified;
      }
      set
      {
        OnPropertyChanged("IfOutdoorAirEnable");
      }
    }

    public bool IfSupplyAir
    {
      get
      {
        return m_genericAHUData.IfSupplyAir;
      }
      set
      {
        m_genericAHUData.IfSupplyAir = value;
        OnPropertyChanged("IfSupplyAir");
        UpdateCurrentTabIndexByCheckBox(AHUSystemEnum.SupplyAir);
        UpdateGeometryModel();
      }
    }

    public bool IfSupplyAirEnable
    {
      get
      {
        return m_genericAHUData.SupplyAirConnection.IfCanModified;
      }
      set
      {
        OnPropertyChanged("IfSupplyAirEnable");
      }
    }

    public bool IfExtractAir
    {
      get
      {
        return m_genericAHUData.IfExtractAir;
      }
      set
      {
        m_genericAHUData.IfExtractAir = value;
        OnPropertyChanged("IfExtractAir");
        UpdateCurrentTabIndexByCheckBox(AHUSystemEnum.ExtractAir);
        UpdateGeometryModel();
      }
    }

    public bool IfExtractAirEnable
    {
      get
      {
        return m_genericAHUData.ExtractAirConnection.IfCanModified;
      }
      set
      {
        OnPropertyChanged("IfExtractAirEnable");
      }
    }

    public bool IfExhaustAir
    {
      get
      {
        return m_genericAHUData.IfExhaustAir;
      }
      set
      {
        m_genericAHUData.IfExhaustAir = value;
        OnPropertyChanged("IfExhaustAir");
        UpdateCurrentTabIndexByCheckBox(AHUSystemEnum.ExhaustAir);
        UpdateGeometryModel();
      }
    }

    public bool IfExhaustAirEnable
    {
      get
      {
        return m_genericAHUData.ExhaustAirConnection.IfCanModified;
      }
      set
      {
        OnPropertyChanged("IfExhaustAirEnable");
      }
    }

    /// <summary>
    /// Tabs 0 to 3 map to outdoor, supply, extract and exhaust. Entering one of them copies the
    /// unit's FlowUnit into that connection view model; tab 4 copies nothing. Every set then calls
    /// UpdateGenericAHUSideEnable(false) on all four.
    /// </summary>
    public int TabIndex
    {
      get
      {
        return m_tabIndex;
      }
      set
      {
        m_tabIndex = value;
        OnPropertyChanged("TabIndex");

        if(m_tabIndex == 0)
        {
          m_OutdoorAirVM.FlowUnitType = m_genericAHUData.FlowUnit;
        }
        if (m_tabIndex == 1)
        {
          m_SupplyAirVM.FlowUnitType = m_genericAHUData.FlowUnit;
        }
        if (m_tabIndex == 2)
        {
          m_ExtractAirVM.FlowUnitType = m_genericAHUData.FlowUnit;
        }
        if (m_tabIndex == 3)
        {
          m_ExhaustAirVM.FlowUnitType = m_genericAHUData.FlowUnit;
        }

        m_OutdoorAirVM.UpdateGenericAHUSideEnable(false);
        m_SupplyAirVM.UpdateGenericAHUSideEnable(false);
        m_ExtractAirVM.UpdateGenericAHUSideEnable(false);
        m_ExhaustAirVM.UpdateGenericAHUSideEnable(false);
      }
    }

    /// <summary>
    /// When the named connection is checked, its tab is selected, and it then gets
    /// UpdateGenericAHUSideEnable(true) after TabIndex has given all four false. When it is
    /// unchecked, the first checked connection in the order outdoor, supply, extract, exhaust is
    /// selected instead. Example: unchecking supply while only extract and exhaust are checked
    /// gives tab 2.
    /// </summary>
    private void UpdateCurrentTabIndexByCheckBox(AHUSystemEnum aHUSystemEnum)
    {
      // 点击对应系统名称的checkbox
      if (aHUSystemEnum == AHUSystemEnum.OutdoorAir && IfOutdoorAir)
      {
        TabIndex = 0;
        m_OutdoorAirVM.UpdateGenericAHUSideEnable(true);
      }
      else if (aHUSystemEnum == AHUSystemEnum.SupplyAir && IfSupplyAir)
      {
        TabIndex = 1;
        m_SupplyAirVM.UpdateGenericAHUSideEnable(true);
      }
      else if (aHUSystemEnum == AHUSystemEnum.ExtractAir && IfExtractAir)
      {
        TabIndex = 2;
        m_ExtractAirVM.UpdateGenericAHUSideEnable(true);
      }
      else if (aHUSystemEnum == AHUSystemEnum.ExhaustAir && IfExhaustAir)
      {
        TabIndex = 3;
        m_ExhaustAirVM.UpdateGenericAHUSideEnable(true);
      }
      // 反选对应系统名称的checkbox
      else if (IfOutdoorAir)
      {
        TabIndex = 0;
      }
      else if (IfSupplyAir)
      {
        TabIndex = 1;
      }
      else if (IfExtractAir)
      {
        TabIndex = 2;
      }
      else if (IfExhaustAir)
      {
        TabIndex = 3;
      }
      else
      {
        // Tab 4 is chosen only when none of the four connections is checked.
        TabIndex = 4;
      }
    }

    #endregion

    #region General Options

    /// <summary>
    /// The properties in this region read and write m_genericAHUData.AHUCommonData directly, with
    /// no checks and no redraw.
    /// </summary>
    public bool IfHeatExchangerCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.IfHeatExchanger;
      }
      set
      {
        m_genericAHUData.AHUCommonData.IfHeatExchanger = value;
        OnPropertyChanged("IfHeatExchangerCommon");
      }
    }

    public string HeatExchangerCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.HeatExchanger;
      }
      set
      {
        m_genericAHUData.AHUCommonData.HeatExchanger = value;
        OnPropertyChanged("HeatExchangerCommon");
      }
    }

    public bool IfHeaterCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.IfHeater;
      }
      set
      {
        m_genericAHUData.AHUCommonData.IfHeater = value;
        OnPropertyChanged("IfHeaterCommon");
      }
    }

    public string HeaterCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.Heater;
      }
      set
      {
        m_genericAHUData.AHUCommonData.Heater = value;
        OnPropertyChanged("HeaterCommon");
      }
    }

    public bool IfCoolingCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.IfCooling;
      }
      set
      {
        m_genericAHUData.AHUCommonData.IfCooling = value;
        OnPropertyChanged("IfCoolingCommon");
      }
    }

    public string CoolingCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.Cooling;
      }
      set
      {
        m_genericAHUData.AHUCommonData.Cooling = value;
        OnPropertyChanged("CoolingCommon");
      }
    }

    public bool IfInspectionCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.IfInspection;
      }
      set
      {
        m_genericAHUData.AHUCommonData.IfInspection = value;
        OnPropertyChanged("IfInspectionCommon");
      }
    }

    public string InspectionCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.Inspection;
      }
      set
      {
        m_genericAHUData.AHUCommonData.Inspection = value;
        OnPropertyChanged("InspectionCommon");
      }
    }

    public bool IfControlSystemCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.IfControlSystem;
      }
      set
      {
        m_genericAHUData.AHUCommonData.IfControlSystem = value;
        OnPropertyChanged("IfControlSystemCommon");
      }
    }

    public string ControlSystemCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.ControlSystem;
      }
      set
      {
        m_genericAHUData.AHUCommonData.ControlSystem = value;
        OnPropertyChanged("ControlSystemCommon");
      }
    }

    public string OtherCommon
    {
      get
      {
        return m_genericAHUData.AHUCommonData.Other;
      }
      set
      {
        m_genericAHUData.AHUCommonData.Other = value;
        OnPropertyChanged("OtherCommon");
      }
    }

    #endregion

    #region Geometry

    /// <summary>
    /// Bound preview. UpdateGeometryModel writes the backing field and raises this property name
    /// itself.
    /// </summary>
    public CGeometryModel AHUModel
    {
      get
      {
        return m_AHUModelGeo;
      }
      set
      {
        m_AHUModelGeo = value;
        OnPropertyChanged("AHUModel");
      }
    }
    /// <summary>
    /// Rebuilds the whole 3D preview from the current data. GAHUDrawing fills a new model, which is
    /// set on a new geometry with view angles 225 and 15 and an RGB 255,255,255 background.
    /// </summary>
    private void UpdateGeometryModel()
    {
      Qdraw.C3dGeometry geo = new Qdraw.C3dGeometry();
      Qdraw.C3dGmodel Model = new Qdraw.C3dGmodel();
      var gahuDrawing= new GAHUDrawing(m_genericAHUData);
      gahuDrawing.CreateAHUGmModel(Model);

      geo.useOriginalPictureOrigin();
      geo.calculatePictureModel();
      geo.enableTextVisibilityInRenderedMode(true);

      geo.setPictureModel(Model);
      geo.setViewAngle(225.0f, 15.0f);
      geo.setRenderBkgColor(255, 255, 255);

      // RestZoom is true only for the first build, when no previous model exists; every later
      // rebuild sets it false.
      bool isRestZoom = false;
      if (m_AHUModelGeo == null)
      {
        isRestZoom = true;
      }

      if (m_AHUModelGeo != null)
      {
        // The old geometry is disposed before the reference is replaced.
        m_AHUModelGeo.Geometry.Dispose();
      }
      m_AHUModelGeo = new CGeometryModel();
      m_AHUModelGeo.RestZoom = isRestZoom;
      m_AHUModelGeo.Is3dGeo = true;
      m_AHUModelGeo.Geometry = geo;
        
      // Raised once, after the new model is complete, so the binding reads the finished object.
      OnPropertyChanged("AHUModel");
    }
    #endregion
  }
}
