/*
 * Lets callers obtain the operation area arrangement of a given family instance through a single
 * method.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
    public interface IOperationAreaArrangementProvider
    {
        OperationAreaArrangement FetchArrangement(FamilyInstance fi);
    }
}
