/*
 * Empty subclass of CExtTestFunc5 whose only content is two Revit attributes.
 */
using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix.Developer
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtTestFunc5_Loader : CExtTestFunc5
    {
    }
}
