/*
 * Adds no members to CExtTestFuncSharp4, only Revit's transaction and journaling attributes.
 */
using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix.Developer
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtTestFuncSharp4_Loader : CExtTestFuncSharp4
    {
    }
}
