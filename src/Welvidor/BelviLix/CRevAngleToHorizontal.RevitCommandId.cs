using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevAngleToHorizontal
    {
        /// <summary>
        /// The Revit command that runs angle-to-horizontal; null while the command is not
        /// registered, and then drawing offers no angle-to-horizontal.
        /// </summary>
        public static RevitCommandId revitCommandId { get; set; }
    }
}
