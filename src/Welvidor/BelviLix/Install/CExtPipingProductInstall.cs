/*
 * Piping variant of the product-install command. It overrides CExtProductInstall's abstract
 * defaultDiscipline to return ViewDiscipline.Plumbing. It has the same attributes, including
 * command id 1103, as the electrical and ventilation variants, so only the discipline differs.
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
    [CommandId((CommandId)1103)] // install command for piping project
    [ARevVirtualDbContentId((VirtualDataContentId)7)]
    [ARevPropertyArray((PropertyArrayId)2, (PropertyArrayId)1)]
    public class CExtPipingProductInstall : CExtProductInstall
    {
        protected override ViewDiscipline defaultDiscipline => ViewDiscipline.Plumbing;
    }// public class CExtPipingProductInstall : BelviLix.Install.CExtProductInstall ...
}// namespace BelviLix.Install
