using Welvidor;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;             // for attribute data
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Dataset demand is false, so the wizard can run before a project dataset exists.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId((CommandId)1032)] // Project wizard
    public class CExtProjectWizard : BelviLix.CExtBaseCommand
    {

    }// class CExtProjectWizard : Welvidor.BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix 
