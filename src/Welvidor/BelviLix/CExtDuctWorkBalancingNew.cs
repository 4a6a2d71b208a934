/*
 * Runs the duct-work balancing calculation as a Revit command. performCommandTasks wraps
 * CRevDuctWorkBalancing in a CalculationsCommon built from the base class's m_uiApplication, runs
 * Do once and returns its success flag unchanged.
 */
using System;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Command;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Automatic)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbContentId((VirtualDataContentId)2, (VirtualDataContentId)7)]
    [CommandId((CommandId)2008)]
    public class CExtDuctWorkBalancingNew : BelviLix.CExtBaseCommand
    {
        /// <summary>
        /// MarshalAs U1 gives the returned bool a one-byte representation when it is marshalled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevDuctWorkBalancing> calculation = null;

            calculation = new CalculationsCommon<CRevDuctWorkBalancing>(m_uiApplication);

            bool success = calculation.Do();

            // GC.KeepAlive keeps this command object reachable until Do has finished.
            GC.KeepAlive(this);

            return success;
        }// protected overrride bool performCommandTasks()
    }// public class CExtDuctWorkBalancingNew : BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix
