/*
 * Runs the duct-work pressure drop calculation as a Revit command. performCommandTasks builds a
 * CalculationsCommon over CRevDuctWorkPressureDropCalculation from the inherited m_uiApplication,
 * calls Do once, and returns whatever Do reports as the command's success.
 */
using System;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Automatic)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevVirtualDbContentId((VirtualDataContentId)2, (VirtualDataContentId)7)]
    [ARevDatasetDemand(false)]
    [CommandId((CommandId)2018)]
    public class CExtDuctWorkPressureDropCalculationNew : CExtBaseCommand
    {
        /// <summary>
        /// The bool return value is marshalled as one byte (U1).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevDuctWorkPressureDropCalculation> calculation = null;

            calculation = new CalculationsCommon<CRevDuctWorkPressureDropCalculation>(m_uiApplication);

            bool success = calculation.Do();

            // Keeps this command reachable for the whole calculation run.
            GC.KeepAlive(this);

            return success;
        }// protected overrride bool performCommandTasks()
    }// public class CExtDuctWorkPressureDropCalculationNew : CExtBaseCommand
}// mamespace Welvidor.BelviLix
