/*
 * Runs parameter synchronization as a Revit command that is limited by an attribute to a set of
 * view types. performCommandTasks builds a CRevSynchParameters from the base class's m_uiDocument
 * and calls run once.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevValidViewType((ViewType)1, (ViewType)2, (ViewType)115, (ViewType)116, (ViewType)3, (ViewType)117, (ViewType)11, (ViewType)118, (ViewType)10, (ViewType)4)]
    [Journaling(JournalingMode.UsingCommandData)]
    [CommandId((CommandId)1222)]
    public class CExtSynchParameters : BelviLix.CExtBaseCommand
    {
        [return: MarshalAs(UnmanagedType.U1)]
        private protected override bool performCommandTasks()
        {
            CRevSynchParameters synchParameters = null;

            synchParameters = new CRevSynchParameters(m_uiDocument);

            // run has no result to check. Any failure can only come back as an exception, which
            // propagates out of this method.
            synchParameters.run();

            GC.KeepAlive(this);

            // Reports success unconditionally once run has returned.
            return true;
        }// protected overrride bool performCommandTasks()
    }// public class CExtSynchParameters : BelviLix.CExtBaseCommand
}// mamespace Welvidor.BelviLix
