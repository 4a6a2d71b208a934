using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Failure preprocessor using the common failed-element bookkeeping.
    /// </summary>
    public class CRevResolveError : CRevCommonFailPreprocessor
    {
    }
}
