using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace Welvidor.BelviLix
{
    /// <summary>
    /// Empty holder type; it declares no members, so it carries no state or behaviour of its own.
    /// </summary>
    public partial class CRevElementUtil
    {

    }
}
