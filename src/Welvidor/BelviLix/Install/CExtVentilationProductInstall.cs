/*
 * Ventilation variant of the product-install command. Its one override returns
 * ViewDiscipline.Mechanical for CExtProductInstall's abstract defaultDiscipline. It otherwise
 * shares command id 1103 and every attribute with the electrical and piping variants.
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
    [CommandId((CommandId)1103)] // install command for dedicated ventilation project
    [ARevVirtualDbContentId((VirtualDataContentId)7)]
    [ARevPropertyArray((PropertyArrayId)2, (PropertyArrayId)1)]
    public class CExtVentilationProductInstall : CExtProductInstall
    {
        protected override ViewDiscipline defaultDiscipline => ViewDiscipline.Mechanical;
    }// public class CExtVentilationProductInstall : BelviLix.Install.CExtProductInstall ...
}// namespace BelviLix.Install
