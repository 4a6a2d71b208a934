/*
 * Runs a batch feature's work inside an initialized environment and collects its messages into a
 * caller-supplied result. A context is built from either a delegate or an IBatchCommand. Both
 * constructors store their callable in the same runFunc field, and both go through a private
 * constructor that keeps the log file and the environment demand provider. Run initializes the
 * application, the project and the operation, and calls runFunc only if all three succeed. Its
 * finally block closes the operation and copies the collected messages into the result on every
 * path. BatchCommandData carries the UI application and an options reference into runFunc.
 */
using System;
using System.IO;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.Interop.Utils;

using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix.Command.Batch
{
    public class BatchCommandContext
    {
        public BatchCommandContext(
            Func<BatchCommandData, CRevOperationResult> runFunc,
            FileInfo logFile,
            IRevEnvironmentDemandProvider iep
            ) : this(logFile, iep)
        {
            if(runFunc == null)
            {
                throw new ArgumentNullException(nameof(runFunc));
            }

            this.runFunc = runFunc;
        }

        public BatchCommandContext(
            IBatchCommand ibc,
            FileInfo logFile,
            IRevEnvironmentDemandProvider iep
            ) : this (logFile, iep)
        {
            if (ibc == null)
            {
                throw new ArgumentNullException(nameof(ibc));
            }

            this.runFunc = (BatchCommandData cd) =>
                {
                    return ibc.Run(cd);
                };
        }
        private BatchCommandContext(FileInfo logFile, IRevEnvironmentDemandProvider iep)
        {
            LogFile = logFile;
            demProvider = iep;
            Finished = false;
        }

        public FileInfo LogFile { get; private set; }
        public bool Finished { get; private set; }

        public bool Run(BatchCommandData bcd, CRevOperationResult result)
        {
            // Finished is set before any work, so it reads true even when initialization fails or
            // runFunc throws.
            Finished = true;

            var messageHandler = new CRevSilentModeMsgHandler();

            // This line runs before the try block and needs an active UI document; a failure here
            // skips finishOperation.
            var environmentManager = new CRevMCEnvironmentManager(bcd.UiApplication.ActiveUIDocument.Document, messageHandler);

            try
            {
                // The && chain short-circuits, so a failing initApplication means initProject and
                // initOperation are never called.
                if (environmentManager.initApplication(demProvider) && environmentManager.initProject() && environmentManager.initOperation(demProvider))
                {
                    // In correct environment like this we can call the actual command
                    messageHandler.append(runFunc(bcd));
                    return true;
                }

                MTrace.WriteLine(MTrace.Error, "Environment initialization failed");

                // A generic message is added only when initialization left no message of its own,
                // so a more specific reason is not buried.
                if (messageHandler.getResult().Count < 1)
                    messageHandler.addMessage(22469, "Environment initialization failed");

                return false;
            }
            finally
            {
                environmentManager.finishOperation();

                result.append(messageHandler.getResult());
            }
        }

        private Func<BatchCommandData, CRevOperationResult> runFunc;
        private IRevEnvironmentDemandProvider demProvider;
    }

    public struct BatchCommandData
    {
        public BatchCommandData(UIApplication uiApp)
        {
            UiApplication = uiApp;
            OptionsReference = string.Empty;
        }

        public UIApplication UiApplication { get; set; }
        public string OptionsReference { get; set; }

        /// <summary>
        /// A default struct has both values null, so it counts as empty.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(OptionsReference) && UiApplication == null;
    }
}
