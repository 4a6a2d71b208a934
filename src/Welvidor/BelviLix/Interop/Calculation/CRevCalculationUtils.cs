/*
 * Saves sets of calculation defaults, each passed as a pointer to a native options struct, into
 * the Revit document's object data storage. Every method follows the same steps. It opens a Revit
 * transaction with a localized name, then writes the struct under the "MC Calculation Defaults"
 * storage with objName as the entry name. It commits only when that write succeeds. The nine
 * methods differ only in the struct type they pass on, so any change to these steps has to be
 * repeated in each of them.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
  public class CRevCalculationUtils
  {
    /// <summary>
    /// The bool is marshalled as a single byte, so native callers receive a one-byte true/false
    /// value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool saveDuctSizingDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvDuctSizingOptions* settings)
    {
      // The transaction caption comes from CRevString.localStr using the id and the given text,
      // and Revit shows it as the name of this change in its undo list.
      string name = CRevString.localStr(74112, "Save calculation defaults");
      // Revit only lets a document be modified inside a started transaction, so the storage write
      // must sit between Start and Commit.
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        // On a failed write the method returns before Commit. Leaving the using block then
        // disposes the still-open transaction, which Revit rolls back, so no partial write is
        // kept.
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool saveDuctBalancingDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvDuctBalancingOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        // All nine methods pass the same storage name, which leaves objName as the only argument
        // that separates entries of different option types.
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool savePressureDropDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvPressureDropOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool saveGasCalcDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvGasCalcOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool savePipeBalancingDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvPipeBalancingOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool savePipeSizingDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvPipeSizingOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool saveWaterBalancingDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvWaterBalancingOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool saveWaterSizingDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvWaterSizingOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }

    /// <summary>
    /// The settings pointer is passed on unchanged. The caller keeps ownership of the native
    /// struct, and the struct must stay valid until write returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool saveSprinklerCalculationDefaults(Autodesk.Revit.DB.Document doc, string objName, global::CMrvSprinklerCalculationOptions* settings)
    {
      string name = CRevString.localStr(74112, "Save calculation defaults");
      using (Transaction transaction = new Transaction(doc, name))
      {
        transaction.Start();
        if (!CRevObjectDataStorage.write(doc, "MC Calculation Defaults", objName, settings))
          return false;
        transaction.Commit();
        return true;
      }
    }
  }
}
