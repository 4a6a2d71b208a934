using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CommandNotImplemented
    {
        /// <summary>
        /// Stands for a command this build does not have: it does nothing and says so.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            message = "Command not implemented";
            return Result.Failed;
        }
    }
}
