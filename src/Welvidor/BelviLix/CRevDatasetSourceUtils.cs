/*
 * Declares a public class with no members.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix.Common.Project;

namespace Welvidor.BelviLix
{
    public class CRevDatasetSourceUtils
    {
    }
}
