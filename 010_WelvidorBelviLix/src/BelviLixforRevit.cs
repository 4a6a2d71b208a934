using System.Diagnostics;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Utility;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The BelviLix add-in as Revit starts it: its start installs the dialog content selector for
    /// the add-in's windows. It also holds the add-in's process-wide state: whether failures inside
    /// the add-in are reported to the user (turned off around Revit calls whose failures the caller
    /// handles itself).
    /// </summary>
    public partial class BelviLixforRevit : IExternalApplication
    {
        public static BelviLixforRevit instance { get; } = new BelviLixforRevit();

        public bool reportExceptions { get; set; } = true;

        public Result OnStartup(UIControlledApplication application)
        {
            return CRevUI.Initialize(Process.GetCurrentProcess().MainWindowHandle) ? Result.Succeeded : Result.Failed;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
