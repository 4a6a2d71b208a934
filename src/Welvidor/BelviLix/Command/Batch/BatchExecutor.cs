/*
 * Runs a list of batch items as Revit commands, either directly or by queueing them on an external
 * task manager. Both paths drop null, commandless or invalid items. Each remaining item is mapped
 * to a BatchCommandFeatureRef and wrapped as a RelayCommand, which CommandExecuter runs against
 * the document. The wrapped function creates the feature, gets its BatchCommandContext, runs it,
 * and writes the result to the context's log file when there is one. The failCount field is reset
 * by each Execute or ExecuteAsync call. It decides both the final Executed, SuccessPartly or
 * ExecutionFailed status and whether StopOnFailure skips later items.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Common.Utility.Misc;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Communication;

namespace Welvidor.BelviLix.Command.Batch
{
    public class BatchExecutor : IDisposable
    {
        public BatchExecutor(Autodesk.Revit.ApplicationServices.Application app)
        {
            // The using declaration keeps the trace scope open until the method returns; the
            // braces that follow are an ordinary block.
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                StopOnFailure = false;
                application = app;
                // refId is static and post-incremented, so the first executor's manager is named
                // #1, the next #2, and so on.
                taskManager = new ExternalTaskManager($"External task manager #{refId++ } for MC batch operations.");
            }
        }

        public bool StopOnFailure { get; set; }

        public BatchStatus Execute(Document doc, IEnumerable<BatchItem> items)
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                failCount = 0;

                // The final status compares failCount with this filtered count, so items dropped
                // here count as neither failed nor succeeded.
                var itemList = items.Where(bi => bi?.Command != null && bi.IsValid()).ToList();

                MTrace.WriteLine(MTrace.Note, $"Items left:  {itemList.Count}.");
               
                itemList.ForEach(bi =>
                {
                    // Skipped items are not added to failCount. Example: with three items where
                    // the first fails, two are skipped, failCount is 1 of 3, and the result is
                    // SuccessPartly.
                    if (StopOnFailure && failCount > 0)
                    {
                        MTrace.WriteLine(MTrace.Note, "Skipping the " + bi.Command.Title + " execution as previous item failed.");
                        return;
                    }

                    RelayCommand magiCommand = CreateRelayCommand(doc, bi);

                    if (magiCommand == null)
                    {
                        WarningToJournal("Unknown command: " + bi.Command.Title + " / " + bi.Command.GlobalId.ToString());
                        
                        ++failCount;

                        return;
                    }
                                        
                    if (Execute(magiCommand, doc) == BatchStatus.ExecutionFailed)
                    {
                        MTrace.WriteLine(MTrace.Note, "Execution failed.");

                        ++failCount;
                    }
                });


                if (failCount > 0)
                {
                    MTrace.WriteLine(MTrace.Note, $"Some were failed ({failCount}), exit.");

                    // Example: 4 of 4 failures give ExecutionFailed, while 1 of 4 gives
                    // SuccessPartly.
                    return (failCount == itemList.Count) ? BatchStatus.ExecutionFailed : BatchStatus.SuccessPartly;
                }

                MTrace.WriteLine(MTrace.Note, "Success, exit.");

                return BatchStatus.Executed;
            }
        }

        /// <summary>
        /// Returns Queued at once. The overall status arrives later through onExecuted, after the
        /// last queued task reports back.
        /// </summary>
        public BatchStatus ExecuteAsync(Document doc, IEnumerable<BatchItem> items, Action<BatchStatus> onExecuted = null)
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                failCount = 0;
                // queueCount is a local captured by every callback. It counts tasks that have been
                // queued but have not yet reported.
                int queueCount = 0;

                var itemList = items.Where(bi => bi?.Command != null && bi.IsValid()).ToList();

                MTrace.WriteLine(MTrace.Note, $"Items left:  {itemList.Count}.");

                itemList.ForEach(bi =>
                {
                    RelayCommand magiCommand = CreateRelayCommand(doc, bi);

                    // Unlike Execute, an unknown command here is logged but not added to
                    // failCount, though it still counts in itemList.Count for the final status.
                    if (magiCommand == null)
                    {
                        WarningToJournal("Unknown command: " + bi.Command.Title + " / " + bi.Command.GlobalId.ToString());

                        return;
                    }

                    ++queueCount;

                    QueueExecution(magiCommand, (BatchStatus bstat) =>
                    {
                        MTrace.WriteLine(MTrace.Note, $"On executed: {magiCommand.Id}.");

                        --queueCount;

                        // onExecuted fires only when a callback brings the count to zero. If no
                        // item is queued, it is never invoked.
                        if (queueCount == 0)
                        {
                            MTrace.WriteLine(MTrace.Note, $"All executed: Fail count {failCount}.");

                            BatchStatus bs = (failCount > 0) ? ((failCount == itemList.Count) ? BatchStatus.ExecutionFailed : BatchStatus.SuccessPartly) : BatchStatus.Executed;

                            onExecuted?.Invoke(bs);
                        }
                    });
                });

                MTrace.WriteLine(MTrace.Note, "All done, exit.");

                return BatchStatus.Queued;
            }
        }

        /// <summary>
        /// Disposing the executor disposes its task manager.
        /// </summary>
        public virtual void Dispose()
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                taskManager?.Dispose();

            }
        }

        /// <summary>
        /// The overall word is Failed when every result failed, Partly failed when not all
        /// succeeded, and Success otherwise. After it come a project line, a title line, a blank
        /// line and one line per result entry. A failed save is only traced.
        /// </summary>
        private static void SaveResultToLog(string project, string title, CRevOperationResult opr, FileInfo filePath)
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                Log log = new Log(filePath);

                string overall = CRevString.localStr(45548, "Success");

                if (opr.allFailed)
                {
                    overall = CRevString.localStr(45550, "Failed");
                }
                else if (!opr.isOverallSuccess)
                {
                    overall = CRevString.localStr(45552, "Partly failed");
                }

                log.AddLine(CRevString.localStr(45560, "Project:") + ": " + project);
                log.AddLine(title + ": " + overall);
                log.AddNewLine();
                opr.ToList().ForEach(oprs => log.AddLine(oprs.ToString()));

                if (!log.Save())
                {
                    MTrace.WriteLine(MTrace.Error, "Saving he log failed!");
                }

                MTrace.WriteLine(MTrace.Note, "All done, exit.");
            }
        }

        // Executed first and directly as a command.
        private BatchStatus Execute(RelayCommand rc, Document doc)
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                if(doc == null)
                {
                    throw new ArgumentNullException(nameof(doc));
                }

                // A false result is journaled and reported as ExecutionFailed; the caller adds it
                // to failCount.
                if (!CommandExecuter.Instance.ExecuteCommand(rc, doc))
                {
                    WarningToJournal("Command (" + rc.Id.ToString("G") + ") execution returned false.");
                    return BatchStatus.ExecutionFailed;
                }

                MTrace.WriteLine(MTrace.Note, "All done, exit.");

                return BatchStatus.Executed;
            }
        }

        // Executed 2nd and quite possible very separately from each other as queued via MC taskmanager.

        private void QueueExecution(RelayCommand rc, Action<BatchStatus> onExecuted = null)
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                taskManager.ExecuteTask(new ActionTask(uidoc =>
                {
                    // A missing UIDocument counts as a failure and is reported as Aborted.
                    if (uidoc == null)
                    {
                        WarningToJournal("UIDocument is null, exit.");

                        ++failCount;
                        onExecuted?.Invoke(BatchStatus.Aborted);
                        return;
                    }

                    // A skip still invokes onExecuted, so ExecuteAsync's pending count keeps
                    // falling, but failCount is left unchanged.
                    if (StopOnFailure && failCount > 0)
                    {
                        MTrace.WriteLine(MTrace.Note, "Skipping the " + rc.Id.ToString("G") + " execution as previous item failed.");
                        onExecuted?.Invoke(BatchStatus.ExecutionSkipped);
                        return;
                    }

                    bool bStatus = CommandExecuter.Instance.ExecuteCommand(rc, uidoc.Document);

                    if (!bStatus)
                    {
                        MTrace.WriteLine(MTrace.Note, "Execution status is false.");
                        ++failCount;
                        WarningToJournal("Command (" + rc.Id.ToString("G") + ") execution returned false.");
                    }

                    // Each path through this task invokes onExecuted exactly once.
                    onExecuted?.Invoke(bStatus ? BatchStatus.Executed : BatchStatus.ExecutionFailed);
                }));

                MTrace.WriteLine(MTrace.Note, "All done, exit.");
            }
        }

        /// <summary>
        /// Returns null for a command with no registered feature; both execute paths treat that as
        /// an unknown command.
        /// </summary>
        private RelayCommand CreateRelayCommand(Document doc, BatchItem bi)
        {
            using var logFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            {
                BatchCommandFeatureRef bcfr = BatchInfoHost.FeatureRefOf(bi.Command);

                if (Guid.Empty.Equals(bcfr.GlobalId))
                {
                    WarningToJournal($"Couldn't find corresponding feature: {bi.Command.Title} / {bi.Command.GlobalId.ToString()}.");
                    return null;
                }

                MTrace.WriteLine(MTrace.Note, "All done, exit.");

                // This is is step 2, RelayCommand contains func that Revit must call in next idle stage
                return new RelayCommand(
                    doc,
                    CommandFunc(bcfr, bi.OptionsPath),
                    bcfr.InternalId
                );
            }
        }

        /// <summary>
        /// The returned closure captures the feature ref and options path and creates a fresh
        /// feature instance on each call.
        /// </summary>
        private Func<Document, bool> CommandFunc(BatchCommandFeatureRef bcfr, string optionsPath)
        {
            return (doc) =>
            {
                MTrace.WriteLine(MTrace.Note, "Command func entered...");

                var feature = bcfr.CreateFeatureInstance();

                BatchCommandContext bcc = feature?.GetBatchExecutionContext();

                // A missing context makes this command fail without running anything.
                if (bcc == null)
                {
                    WarningToJournal("Couldn't get the context");
                    return false;
                }

                // The result starts empty and is filled in Run's finally block. Run's bool return
                // is ignored, and success is read from this result instead.
                CRevOperationResult execResult = new CRevOperationResult();

                // Actual run command
                bcc.Run
                (
                    new BatchCommandData(new UIApplication(doc.Application)) { OptionsReference = optionsPath },
                    execResult
                );


                // A log is written only when the context was given a log file.
                if (bcc.LogFile != null)
                {
                    SaveResultToLog(doc.FileName(), CommandUtils.LocalCommandName(bcfr.InternalId, true), execResult, bcc.LogFile);
                }

                MTrace.WriteLine(MTrace.Note, "All done, exit.");

                return execResult.isOverallSuccess;
            };
        }

        /// <summary>
        /// The journal comment is written only when an application was supplied; the trace warning
        /// is always written.
        /// </summary>
        private void WarningToJournal(string warnMsg)
        {
            application?.WriteJournalComment("BelviLix BatchExecutor (W): " + warnMsg, true);
            MTrace.WriteLine(MTrace.Warning, warnMsg);
        }

        private readonly Autodesk.Revit.ApplicationServices.Application application;

        private readonly ExternalTaskManager taskManager;

        /// <summary>
        /// One counter is shared by direct runs and queued callbacks. Each new Execute or
        /// ExecuteAsync call resets it, so overlapping batches share and reset the same value.
        /// </summary>
        private int failCount;
        private static int refId = 1;
    }
}
