using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class for duct creation dialog.
  /// </summary>
  public partial class CRevDuctDialogData : CRevPvCurveDialogData
  {
    /// <summary>
    /// Constructor for duct dialog data, called from dialog.
    /// </summary>
    /// <param name="document">Revit document.</param>
    /// <param name="categories">Required dialog categories.</param>
    // called from dialog, rooms are not required at the time
    public CRevDuctDialogData(Document document, List<BuiltInCategory> categories) : base(categories, document)
    {
      try
      {
        // If reading the installation codes fails, the base is disposed before the exception is
        // passed on, because a caller that never receives the object cannot dispose it.
        readInstallationCodes();
      }
      catch
      {
        base.Dispose(true);
        throw;
      }
    }

    #region functions

    /// <summary>
    /// Read object's allowed system types and store info in object references.
    /// </summary>
    public override void readSystemTypes()
    {
      // System types are buffered into a list first and then appended, so entries already in
      // systemTypes are kept and a second call adds duplicates.
      List<MechanicalSystemType> mechSysTypes = new List<MechanicalSystemType>();
      mechSysTypes.AddRange(ElementIter.MechanicalSystemTypes(document));
      foreach (MechanicalSystemType sysType in mechSysTypes)
      {
        systemTypes.Add(sysType);
      }
      GC.KeepAlive(this);
    }
    #endregion

    /// <summary>
    /// Reads the insulation series the dataset allows for ducts.
    /// </summary>
    public override void readInsulations()
    {
      readInsulationsOf(CMrvVariableData.groupFlag.DuctGroup);
    }

    /// <summary>
    /// Reads the dataset's sizing methods for ducts.
    /// </summary>
    public override void readSizingMethods()
    {
      readSizingMethodsOf(CMrvVariableData.groupFlag.DuctGroup);
    }

    /// <summary>
    /// Reads the dataset's installation codes for ducts.
    /// </summary>
    public override void readInstallationCodes()
    {
      readInstallationCodesOf(CMrvVariableData.groupFlag.DuctGroup);
    }
  }
}
