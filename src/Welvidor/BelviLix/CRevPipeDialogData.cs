using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class for pipe creation dialog.
  /// </summary>
  public partial class CRevPipeDialogData : CRevPvCurveDialogData
  {
    /// <summary>
    /// Constructor for pipe dialog data, called from dialog.
    /// </summary>
    /// <param name="document">Revit document.</param>
    /// <param name="categories">Required dialog categories.</param>
    // called from dialog, rooms are not required at the time
    public CRevPipeDialogData(Document document, List<BuiltInCategory> categories) : base(categories, document)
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

    /// <summary>
    /// Reads the insulation series the dataset allows for pipes.
    /// </summary>
    public override void readInsulations()
    {
      readInsulationsOf(CMrvVariableData.groupFlag.PipeGroup);
    }

    /// <summary>
    /// Reads the dataset's sizing methods for pipes.
    /// </summary>
    public override void readSizingMethods()
    {
      readSizingMethodsOf(CMrvVariableData.groupFlag.PipeGroup);
    }

    /// <summary>
    /// Reads the dataset's installation codes for pipes.
    /// </summary>
    public override void readInstallationCodes()
    {
      readInstallationCodesOf(CMrvVariableData.groupFlag.PipeGroup);
    }
  }
}
