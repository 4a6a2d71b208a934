/*
 * Electrical variant of the product-install command. Its only member overrides
 * CExtProductInstall's abstract defaultDiscipline to return ViewDiscipline.Electrical. It carries
 * command id 1103 and the same attribute set as the piping and ventilation variants, so the
 * discipline is the only difference between them.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix.Install
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetSaveDemand(true, 21351)]
    [ARevDatasetDemand(true)]
    [CommandId((CommandId)1103)] // install command for electrical project
    [ARevVirtualDbContentId((VirtualDataContentId)7)]
    [ARevPropertyArray((PropertyArrayId)2, (PropertyArrayId)1)]
    public class CExtElectricalProductInstall : CExtProductInstall
    {
        protected override ViewDiscipline defaultDiscipline => ViewDiscipline.Electrical;
    }// public class CExtElectricalProductInstall : BelviLix.Install.CExtProductInstall ...
}// namespace BelviLix.Install
