/*
 * Reuses CExtElectricalProductInstall unchanged, adding only Revit's manual transaction and
 * journaling attributes.
 */
using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix.Install
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtElectricalProductInstall_Loader : CExtElectricalProductInstall
    {
    }
}
