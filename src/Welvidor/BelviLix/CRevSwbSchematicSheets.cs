/*
 * Static helpers for switchboard schematic sheets in a Revit document. They detect schematic
 * sheets and template sheets, and classify annotation rows as feeder or data rows by family and
 * type names. They read and save sheet-creation settings as XML in a named DataStorage element.
 * They also derive the schematic row direction from a sheet parameter and pick free sheet numbers.
 * Two static cache fields are shared by all callers, and resetSchematicSheetCache nulls them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.Utils;
namespace Welvidor.BelviLix
{
  public partial class CRevSwbSchematicSheets
  {
    private Document m_document;
    private List<ViewSheet> m_allPanelSheets;
    private CRevSwitchBoardSchematic m_revSwitchBoardSchematic;
    private string m_panelName;
    private Transaction m_transaction;
    private double m_shemaDirection;
    /// <summary>
    /// Static, so it is shared across instances and documents; in this file only
    /// resetSchematicSheetCache clears it.
    /// </summary>
    private static List<ElementId> sm_allSheetsIds;
    private static FamilyTreeManager sm_familyTreeManager;

    public double shemaDirection
    {
      get
      {
        return this.m_shemaDirection;
      }
    }

    /// <summary>
    /// True only when at least one panel sheet is held; a null list counts as none.
    /// </summary>
    public bool sheetsExist
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool anySheets;
        if (this.m_allPanelSheets != null && this.m_allPanelSheets.Count != 0)
          anySheets = true;
        else
          anySheets = false;
        bool result = anySheets;
        GC.KeepAlive((object) this);
        return result;
      }
    }

    /// <summary>
    /// Overloads that leave out the sheet type use Model, and those that leave out the flag use
    /// false.
    /// </summary>
    public static List<ViewSheet> getAllSheets(Document document, string panelName, [MarshalAs(UnmanagedType.U1)] bool includeSheetsWithoutRows)
    {
      return CRevSwbSchematicSheets.getAllSheets(document, panelName, CRevSwbSchematicSheetType.Model, includeSheetsWithoutRows);
    }

    public static List<ViewSheet> getAllSheets(Document document, string panelName, CRevSwbSchematicSheetType sheetType)
    {
      return CRevSwbSchematicSheets.getAllSheets(document, panelName, sheetType, false);
    }

    public static List<ViewSheet> getAllSheets(Document document, string panelName)
    {
      return CRevSwbSchematicSheets.getAllSheets(document, panelName, CRevSwbSchematicSheetType.Model, false);
    }

    /// <summary>
    /// A sheet counts as a schematic when any valid generic annotation placed on it has a parameter
    /// named "GN"; the first match returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool isSheetSwbSchema(Autodesk.Revit.DB.Element sheet)
    {
      Autodesk.Revit.DB.Element element = (Autodesk.Revit.DB.Element) null;
      List<Autodesk.Revit.DB.Element> elementList = CRevSwbSchematicSheets.get_allSymbolsManager(sheet.Document).InstancesByCategoryAndViewId(BuiltInCategory.OST_GenericAnnotation, sheet.Id);
      List<Autodesk.Revit.DB.Element>.Enumerator enumerator = elementList.GetEnumerator();
      while (enumerator.MoveNext())
      {
        element = enumerator.Current;
        if (element.IsValidObject && element.LookupParameter("GN") != null)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Tests run in a fixed order. A type name containing both the row and data-row identifiers
    /// gives DataRow, then the same test runs on the family name. After that the feeder identifier
    /// is tested on the type name and then the family name. A name holding all three identifiers is
    /// therefore a DataRow. Names are upper-cased first, so matching ignores case only if the
    /// identifiers are upper case. A non-FamilyInstance gives None.
    /// </summary>
    public static CRevSwbSchematicRowType rowType(Autodesk.Revit.DB.Element element)
    {
      FamilyInstance familyInstance = (FamilyInstance) null;
      familyInstance = element as FamilyInstance;
      return familyInstance == null ? CRevSwbSchematicRowType.None : (!familyInstance.Symbol.Name.ToUpper().Contains(CRevSwitchBoardSchematic.RowFamilyIdentifier) || !familyInstance.Symbol.Name.ToUpper().Contains(CRevSwitchBoardSchematic.DataRowFamilyIdentifier) ? (!familyInstance.Symbol.Family.Name.ToUpper().Contains(CRevSwitchBoardSchematic.RowFamilyIdentifier) || !familyInstance.Symbol.Family.Name.ToUpper().Contains(CRevSwitchBoardSchematic.DataRowFamilyIdentifier) ? (!familyInstance.Symbol.Name.ToUpper().Contains(CRevSwitchBoardSchematic.RowFamilyIdentifier) || !familyInstance.Symbol.Name.ToUpper().Contains(CRevSwitchBoardSchematic.FeederRowFamilyIdentifier) ? (!familyInstance.Symbol.Family.Name.ToUpper().Contains(CRevSwitchBoardSchematic.RowFamilyIdentifier) || !familyInstance.Symbol.Family.Name.ToUpper().Contains(CRevSwitchBoardSchematic.FeederRowFamilyIdentifier) ? CRevSwbSchematicRowType.None : CRevSwbSchematicRowType.FeederRow) : CRevSwbSchematicRowType.FeederRow) : CRevSwbSchematicRowType.DataRow) : CRevSwbSchematicRowType.DataRow);
    }

    /// <summary>
    /// Sets both static cache fields to null; no other code in this file clears them.
    /// </summary>
    public static void resetSchematicSheetCache()
    {
      CRevSwbSchematicSheets.sm_allSheetsIds = (List<ElementId>) null;
      CRevSwbSchematicSheets.sm_familyTreeManager = (FamilyTreeManager) null;
    }

    /// <summary>
    /// Splits template sheets into three groups. Sheets with any feeder row go to the feeder list,
    /// sheets with data rows but no feeder row go to the data-block list, and the rest are
    /// returned. Ref lists are created when null and only appended to. A null doc returns null and
    /// leaves them untouched.
    /// </summary>
    public static List<SimpleItemVM> getSheetTemplates(Document doc, List<string> panelList, ref List<SimpleItemVM> sheetTemplatesIncludingFeederBlock, ref List<SimpleItemVM> sheetTemplatesIncludingDataBlocks)
    {
      if (doc == null)
        return (List<SimpleItemVM>) null;
      if (sheetTemplatesIncludingFeederBlock == null)
        sheetTemplatesIncludingFeederBlock = new List<SimpleItemVM>();
      if (sheetTemplatesIncludingDataBlocks == null)
        sheetTemplatesIncludingDataBlocks = new List<SimpleItemVM>();
      List<SimpleItemVM> simpleItemVmList = new List<SimpleItemVM>();
      IEnumerable<ElementId> allSheetIds = CRevSwbSchematicSheets.get_allSheetIds(doc);
      IEnumerable<Autodesk.Revit.DB.Element> sheetAnnotations = (IEnumerable<Autodesk.Revit.DB.Element>) null;
      foreach (ElementId id in allSheetIds)
      {
        Autodesk.Revit.DB.Element element = doc.GetElement(id);
        if (CRevSwbSchematicSheets.isTemplateSheet(element, panelList))
        {
          sheetAnnotations = CRevSwbSchematicSheets.get_allSymbolsManager(doc).InstancesByCategoryAndViewId(BuiltInCategory.OST_GenericAnnotation, id);
          bool hasFeederRow = false;
          bool hasDataRow = false;
          foreach (Autodesk.Revit.DB.Element annotation in sheetAnnotations)
          {
            CRevSwbSchematicRowType revSwbSchematicRowType = CRevSwbSchematicSheets.rowType(annotation);
            // Stops at the first feeder row, because a feeder row outranks data rows.
            if (revSwbSchematicRowType == CRevSwbSchematicRowType.FeederRow)
            {
              hasFeederRow = true;
              break;
            }
            if (revSwbSchematicRowType != CRevSwbSchematicRowType.None && !hasDataRow)
              hasDataRow = true;
          }
          if (hasFeederRow)
            sheetTemplatesIncludingFeederBlock.Add(new SimpleItemVM(CRevSwbSchematicSheets.getSheetFamilyTreeName(element), ElemId.GetValue(id)));
          else if (hasDataRow)
            sheetTemplatesIncludingDataBlocks.Add(new SimpleItemVM(CRevSwbSchematicSheets.getSheetFamilyTreeName(element), ElemId.GetValue(id)));
          else
            simpleItemVmList.Add(new SimpleItemVM(CRevSwbSchematicSheets.getSheetFamilyTreeName(element), ElemId.GetValue(id)));
        }
      }
      return simpleItemVmList;
    }

    /// <summary>
    /// Settings are stored as XML strings keyed by name in the DataStorage element named
    /// SchematicSheetCreationSettings, under the CRevElementSettings schema. Returns null for a
    /// null document, an empty name, missing storage or an empty stored value.
    /// </summary>
    public static SchematicSheetCreationSettings readSheetCreationSettings(Document document, string settingName)
    {
      if (document == null)
        return (SchematicSheetCreationSettings) null;
      if (string.IsNullOrEmpty(settingName))
        return (SchematicSheetCreationSettings) null;
      System.Guid schemaId = CRevElementSettings.schemaId();
      DataStorage dataStorageByName = ElementIter.DataStorageByName(document, schemaId, DataStorageNames.SchematicSheetCreationSettings);
      if (dataStorageByName == null)
        return (SchematicSheetCreationSettings) null;
      string str = new CRevElementSettings((Autodesk.Revit.DB.Element) dataStorageByName).value(settingName);
      return string.IsNullOrEmpty(str) ? (SchematicSheetCreationSettings) null : SerializeXmlBase.FromXmlString<SchematicSheetCreationSettings>(str);
    }

    /// <summary>
    /// Serializes before starting any transaction, so empty XML aborts without touching the
    /// document. Missing storage is created inside the transaction. If existing storage cannot be
    /// edited, the method returns from inside the using block, so the transaction is disposed
    /// without commit and rolled back.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool saveSheetCreationSettings(Document document, SchematicSheetCreationSettings settings, string settingName)
    {
      if (document == null)
        return false;
      if (string.IsNullOrEmpty(settingName))
        return false;
      if (settings == null)
        return false;
      string xmlData = (string) null;
      ((SerializeXmlBase) settings).SaveToString(out xmlData);
      if (string.IsNullOrEmpty(xmlData))
        return false;
      DataStorage dataStorage = ElementIter.DataStorageByName(document, CRevElementSettings.schemaId(), DataStorageNames.SchematicSheetCreationSettings);
      using (Transaction transaction = new Transaction(document))
      {
        transaction.Start("Save settings");
        if (dataStorage == null)
          dataStorage = DataStorageNames.Create(document, DataStorageNames.SchematicSheetCreationSettings);
        else if (!ElementBase.PermissionToEditElement(document, dataStorage.Id))
          return false;
        CRevElementSettings elementSettings = new CRevElementSettings((Autodesk.Revit.DB.Element) dataStorage);
        elementSettings.setValue(settingName, xmlData);
        // The value is written inside the open transaction, and the Commit below makes it
        // permanent.
        elementSettings.saveWithoutCommit();
        transaction.Commit();
        return true;
      }
    }

    /// <summary>
    /// A row-direction value of 0, a missing value or a null sheet gives (0,-1,0), meaning rows run
    /// downward. Any other value, such as 1.0, gives (1,0,0).
    /// </summary>
    public static XYZ getSchematicDirection(ViewSheet sheet)
    {
      double propertyValue = 0.0;
      bool found = false;
      if (sheet != null)
      {
        using (CElementParameters elementParameters = new CElementParameters((Autodesk.Revit.DB.Element) sheet))
          found = elementParameters.tryGetValue<double>(CSharedParamId.U321_RowDirection, ref propertyValue);
      }
      if (!found)
        propertyValue = 0.0;
      if (propertyValue == 0.0)
        return new XYZ(0.0, -1.0, 0.0);
      return new XYZ(1.0, 0.0, 0.0);
    }

    /// <summary>
    /// Only the first two rows are used. If their offset is larger in X than in Y, the schema is
    /// horizontal. With fewer than two rows, or a null list, it is taken as vertical. Rows need
    /// point locations.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool isVerticalSchema(List<FamilyInstance> sheetRowSet)
    {
      XYZ vector = (XYZ) null;
      bool isVertical = true;
      if (sheetRowSet != null && sheetRowSet.Count > 1)
      {
        vector = (sheetRowSet[1].Location as LocationPoint).Point - (sheetRowSet[0].Location as LocationPoint).Point;
        if (Math.Abs(vector.X) > Math.Abs(vector.Y))
          isVertical = false;
      }
      return isVertical;
    }

    /// <summary>
    /// Orders the endpoints so that point1 is the higher one (greater Y) in a vertical schema and
    /// the left one (smaller X) otherwise. For example, vertical endpoints at Y=1 and Y=3 are
    /// swapped so that point1 has Y=3. Ties stay as they are. A null curve sets both points to
    /// null.
    /// </summary>
    public static void sortLineEndPointsBySchemaDirection([MarshalAs(UnmanagedType.U1)] bool isVerticalSchema, DetailCurve detCurve, ref XYZ point1, ref XYZ point2)
    {
      XYZ lowerPoint = (XYZ) null;
      XYZ rightPoint = (XYZ) null;
      if (detCurve == null)
      {
        point1 = (XYZ) null;
        point2 = (XYZ) null;
      }
      else
      {
        point1 = detCurve.GeometryCurve.GetEndPoint(0);
        point2 = detCurve.GeometryCurve.GetEndPoint(1);
        if (isVerticalSchema)
        {
          if (point1.Y >= point2.Y)
            return;
          lowerPoint = point1;
          point1 = point2;
          point2 = lowerPoint;
        }
        else
        {
          if (point1.X <= point2.X)
            return;
          rightPoint = point1;
          point1 = point2;
          point2 = rightPoint;
        }
      }
    }

    /// <summary>
    /// Goes through the existing numbers in natural order, increments the trailing number of each
    /// and takes the first result not already in use. Returns false for an empty list or when every
    /// candidate is taken, and leaves sheetNumber unchanged in that case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool getFirstFreeSheetNumber(List<ViewSheet> sheets, ref string sheetNumber)
    {
      if (sheets == null)
        throw new ArgumentNullException("param is null");
      List<string> stringList = new List<string>();
      foreach (ViewSheet sheet in sheets)
        stringList.Add(sheet.SheetNumber);
      stringList.Sort((IComparer<string>) new NaturalStringOrderComparer());
      foreach (string str in stringList)
      {
        string nextNumber = CRevString.increaseNumberEndOfStr(str);
        if (!stringList.Contains(nextNumber))
        {
          sheetNumber = nextNumber;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A sheet is a template when its panel assignment is empty or names a panel missing from the
    /// given list. When the list is null, it is loaded from the project's switchboards.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private static bool isTemplateSheet(Autodesk.Revit.DB.Element sheet, List<string> panelsInDoc)
    {
      if (sheet == null)
        return false;
      if (panelsInDoc == null)
      {
        if (sheet.Document == null)
          return false;
        panelsInDoc = CRevSwitchBoardSchematic.getProjectSwitchBoards(sheet.Document);
      }
      string propertyValue = "";
      using (CElementParameters elementParameters = new CElementParameters(sheet))
        elementParameters.tryGetValue<string>(CSharedParamId.U319_PanelAssignment, ref propertyValue);
      if (string.IsNullOrEmpty(propertyValue))
        return true;
      return panelsInDoc.Contains(propertyValue) ? false : true;
    }

    /// <summary>
    /// Builds "number-name": sheet "S01" named "Main" gives "S01-Main". Returns null for a
    /// non-sheet.
    /// </summary>
    private static string getSheetFamilyTreeName(Autodesk.Revit.DB.Element sheetElement)
    {
      if (sheetElement == null)
        return (string) null;
      ViewSheet viewSheet = sheetElement as ViewSheet;
      if (viewSheet != null)
        return viewSheet.SheetNumber + "-" + sheetElement.Name;
      return (string) null;
    }
  }
}
