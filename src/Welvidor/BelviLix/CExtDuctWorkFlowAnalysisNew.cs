/*
 * Runs the duct-work flow analysis as a Revit command with automatic regeneration.
 * performCommandTasks wraps CRevDuctWorkFlowAnalysis in a CalculationsCommon built from the
 * inherited m_uiApplication, calls Do and passes its bool straight back as the command result.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Command;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Automatic)]
    [ARevDatasetDemand(false)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevVirtualDbContentId((VirtualDataContentId)2, (VirtualDataContentId)7)]
    [CommandId((CommandId)2015)]
    public class CExtDuctWorkFlowAnalysisNew : BelviLix.CExtBaseCommand
    {
        /// <summary>
        /// The bool result is marshalled as a single byte (U1).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevDuctWorkFlowAnalysis> calculation = null;

            calculation = new CalculationsCommon<CRevDuctWorkFlowAnalysis>(m_uiApplication);

            bool success = calculation.Do();

            // Keeps this instance alive until the calculation call has returned.
            GC.KeepAlive(this);

            return success;
        }// protected overrride bool performCommandTasks()
    }// public class CExtDuctWorkFlowAnalysisNew : BelviLix.CExtBaseCommand
}// mamespace Welvidor.BelviLix
