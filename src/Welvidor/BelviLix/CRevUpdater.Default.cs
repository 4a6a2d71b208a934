using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevUpdater
  {
    /// <summary>
    /// An updater of the active add-in with an id of its own (for updaters made for one tool
    /// run).
    /// </summary>
    public CRevUpdater()
      : this(new UpdaterId(GalbeFenModule.activeAddIn.UIApp.Application.ActiveAddInId, Guid.NewGuid()))
    {
    }
  }
}
