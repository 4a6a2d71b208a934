using System;
using System.Diagnostics;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.RevitAPI.Communication;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The BelviLix add-in as Revit starts it: the active add-in the program's code reaches through
    /// GalbeFenModule.activeAddIn (its window, task manager and Revit application), whose start
    /// installs the dialog content selector for the add-in's windows. It also holds whether failures
    /// inside the add-in are reported to the user (turned off around Revit calls whose failures the
    /// caller handles itself).
    /// </summary>
    public partial class BelviLixforRevit : IExternalApplication, IRevRevitAddIn
    {
        private ExternalTaskManager m_taskManager;

        public static BelviLixforRevit instance { get; private set; } = new BelviLixforRevit();

        public bool reportExceptions { get; set; } = true;

        public IntPtr WindowHandle => Process.GetCurrentProcess().MainWindowHandle;

        public IntPtr MsgWindowHandle => WindowHandle;

        public ExternalTaskManager taskManager => m_taskManager ??= new ExternalTaskManager("External task manager of BelviLix");

        /// <summary>The Revit application, from the command that runs (Revit hands it to commands only).</summary>
        public UIApplication UIApp { get; set; }

        public Result OnStartup(UIControlledApplication application)
        {
            instance = this;
            GalbeFenModule.activeAddIn = this;
            return CRevUI.Initialize(WindowHandle) ? Result.Succeeded : Result.Failed;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
