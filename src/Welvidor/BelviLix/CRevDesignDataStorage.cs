/*
 * Finds the Revit DataStorage element for a design data table. dataStorageName maps the table id
 * to a storage name, and ElementIter searches by that name under the CRevElementSettings schema
 * id.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// BelviLix specific design data operations
  /// </summary>
  public static partial class CRevDesignDataStorage
  {
    public static Autodesk.Revit.DB.Element dataStorageElement(Document doc, CMrvProject.designDataTableId ddtId)
    {
      string storageName;
      DataStorage storage = null;
      storageName = null;
      storage = null;
      Autodesk.Revit.DB.Element result;
      try
      {
        storageName = dataStorageName(ddtId);
        // A null or empty name skips the lookup, so storage stays null.
        if (!string.IsNullOrEmpty(storageName))
        {
          Guid schemaId = CRevElementSettings.schemaId();
          storage = ElementIter.DataStorageByName(doc, schemaId, storageName);
        }
      }
      catch (Exception)
      {
        // Any exception from naming or lookup becomes null, which callers cannot tell apart from a
        // missing element.
        result = null;
        return result;
      }
      result = storage;

      return result;
    }

  }
}
