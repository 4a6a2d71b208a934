/*
 * Subclass of CExtShowProductProperties that overrides nothing. It changes the command id to 1265
 * and adds a protected static ExcludedCloudApp string that derived code can read.
 */
using BelviLix.Interoperations.Commands;
using Welvidor.BelviLix;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    [Welvidor.BelviLix.Command.CommandId((Welvidor.BelviLix.Command.CommandId)1265)]
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CExtShowCloudProperties : CExtShowProductProperties
    {
        protected static string ExcludedCloudApp = "CLOUD";
    }
} // BelviLix
