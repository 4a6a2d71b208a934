/*
 * Adds nothing to CRevCommonFailPreprocessor; CRevFailureEventHandler creates it as its processor.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevDefaultFailureResolution : CRevCommonFailPreprocessor
    {
    }
}
