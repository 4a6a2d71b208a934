/*
 * Starts the Zalvevel module in Revit when IsStandalone holds: base class initialization runs
 * before the module UI step, and OnShutdown has nothing to release.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;

namespace DalneNex.Connect.Revit.Zalvevel
{
    /// <summary>
    /// The Zalvevel module of BelviLix Connect.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, IExternalApplication
    {
        public override string Key { get; protected set; } = "Zalvevel";

        public Result OnStartup(UIControlledApplication application)
        {
            if (!IsStandalone)
                return Result.Cancelled;

            // The UI step runs only after initialization returns Succeeded; any other result
            // becomes Failed.
            return InitializeOnStartup(application, true) == Result.Succeeded ? InitializeModuleUIOnStartup(application) : Result.Failed;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
