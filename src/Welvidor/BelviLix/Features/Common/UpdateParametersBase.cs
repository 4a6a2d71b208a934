/*
 * Provides a template for commands that fetch elements, update their parameters and report counts.
 * Do calls FetchElements (a null list aborts with false), resets both counters, then calls
 * UpdateElements and ShowResults and writes a trace line. The default implementations return an
 * empty list and update nothing, so the counters stay at zero unless an override changes them.
 * SetResultMessage maps an outcome through the overridable GetResultValues and records it in
 * OperationalResult. The nested exception carries a message code, a result type and flags
 * describing how a failure should be journalled, traced and reported.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Made for Update parameters feature command.
    /// </summary>
    public class UpdateParametersBase : FeatureImplementationBase
    {
        #region Fields
        /// <summary>
        /// When false, ShowResults shows no error dialog; the trace line is still written.
        /// </summary>
        protected readonly bool IsUsedAsSeparateCommand;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a new instance of UpdateParametersBase by calling the Base constructor.
        /// </summary>
        /// <param name="uiApp">The UI Version of the Revit Application</param>
        public UpdateParametersBase(UIApplication uiApp)
            : this(uiApp, true)
        { }

        /// <summary>
        /// Instantiates a new instance of UpdateParametersBase by calling the Base constructor.
        /// </summary>
        /// <param name="uiApp">The UI Version of the Revit Application</param>
        /// <param name="usedAsOwnCommand">
        /// Set this to false if you use this class as a part of other command and do not want this
        /// class to show own result messages
        /// </param>
        public UpdateParametersBase(UIApplication uiApp, bool usedAsOwnCommand)
            : base(uiApp)
        {
            // Do resets both counters again, so a reused instance starts each run at zero.
            this.NotAccessCount = 0;
            this.UpdatedCount = 0;

            this.IsUsedAsSeparateCommand = usedAsOwnCommand;
            // The property is publicly settable and may be replaced or set to null, which is why
            // SetResultMessage uses ?. on it.
            this.OperationalResult = new CRevOperationResult();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Operation results.
        /// </summary>
        public CRevOperationResult OperationalResult { get; set; }

        /// <summary>
        /// Number of inaccessible elements encountered.
        /// </summary>
        protected int NotAccessCount { get; set; }

        /// <summary>
        /// Number of updated elements.
        /// </summary>
        protected int UpdatedCount { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Will be called by UICore, running within IExternalCommand.Execute context
        /// </summary>
        /// <returns>
        /// True if operation succeed, False if operation was not done for any reason.
        /// </returns>
        public override bool Do()
        {
            using MTraceFunc mtf = new MTraceFunc(MethodInfo.GetCurrentMethod());
            List<Element> elementList = this.FetchElements();
            // A null list aborts the command. An empty list still runs through and reports zero
            // counts.
            if (elementList == null)
            {
                return false;
            }

            this.UpdatedCount = 0;
            this.NotAccessCount = 0;
            this.UpdateElements(elementList);
           
            // The results, including any dialog, are produced before the final trace line.
            this.ShowResults();

            MTrace.WriteLine(MTrace.Note, string.Format("elements updated: {0}, Not updated: {1}", this.UpdatedCount, this.NotAccessCount));
            return true;
        }

        protected void SetResultMessage(Element elem, UpdateParameterResultEnum result)
        {
            // GetResultValues always assigns all three outputs. For Updated, the base version
            // leaves the id at -1.
            int resultId = -1;
            string defaultText;
            CRevResultMessage.ResultType resultType;
            this.GetResultValues(result, out resultId, out defaultText, out resultType);
            // If the element is missing or no longer valid, the message is recorded without an
            // element.
            if (elem != null && elem.IsValidObject) {
                this.OperationalResult?.addResultMessage(CRevString.localStr(resultId, defaultText), resultId, resultType, elem);
                MTrace.WriteLine(MTrace.Note, string.Format("Element {0} updated, result: {1}", ElemId.GetValue(elem.Id), resultId));
            }
            else
            {
                OperationalResult?.addResultMessage(CRevString.localStr(resultId, defaultText), resultId, resultType);
                MTrace.WriteLine(MTrace.Note, string.Format("Element update failed, result: {0}", resultId));
            }
        }

        /// <summary>
        /// The base version returns an empty list, so Do returns true with both counts at 0.
        /// </summary>
        protected virtual List<Element> FetchElements()
        {
            return new List<Element>();
        }

        protected virtual void UpdateElements(List<Element> elementList)
        {
        }

        /// <summary>
        /// Builds a two-line summary, for example "Number of elements updated: 5\nNumber of
        /// unaccessible elements: 2".
        /// </summary>
        protected virtual void ShowResults()
        {
            using MTraceFunc mtf = new MTraceFunc(MethodInfo.GetCurrentMethod());

            string updatedText = CRevString.localStr(43002, "Number of elements updated:");
            string inaccessibleText = CRevString.localStr(43004, "Number of unaccessible elements:");
            string message = string.Format("{0} {1}\n{2} {3}", updatedText, this.UpdatedCount, inaccessibleText, this.NotAccessCount);

            // The dialog appears only when running as its own command and at least one element was
            // inaccessible. With 5 updated and 0 inaccessible, the summary goes only to the trace.
            if (this.IsUsedAsSeparateCommand && this.NotAccessCount > 0)
            {
                CRevUIUtils.errMsg(CommonTxtId.NO_LOCALIZATION, message);
            }

            MTrace.WriteLine(MTrace.Note, message);
        }

        protected void WriteJournalException(string additionalInfo)
        {
            using MTraceFunc mtf = new MTraceFunc(MethodInfo.GetCurrentMethod());

            // The header line is always journalled. The extra text follows only when it is
            // non-empty.
            this.Document.Application.WriteJournalComment("BelviLix exception:", true);
            if (!string.IsNullOrEmpty(additionalInfo) && additionalInfo.Length > 0)
            {
                this.Document.Application.WriteJournalComment(additionalInfo, false);
            }
        }

        /// <summary>
        /// Updated maps to id -1 with Info type, NoAccess to 62734 with Error type, and any other
        /// value to 62736 with Error type and the text "Internal error".
        /// </summary>
        protected virtual void GetResultValues(UpdateParameterResultEnum result, out int resultId, out string defaultText, out CRevResultMessage.ResultType resultType)
        {
            resultId = -1;

            if (result == UpdateParameterResultEnum.Updated)
            {
                defaultText = "Parameters updated";
                resultType = CRevResultMessage.ResultType.Info;
            }
            else if (result == UpdateParameterResultEnum.NoAccess)
            {
                defaultText = "No permission to update the element";
                resultId = 62734;
                resultType = CRevResultMessage.ResultType.Error;
            }
            else
            {
                defaultText = "Internal error";
                resultId = 62736;
                resultType = CRevResultMessage.ResultType.Error;
            }
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// All properties are get-only and set once by the constructor. The base Exception receives
        /// only the short message; the long text is kept in FullMessage.
        /// </summary>
        protected class UpdateParametersInvalidOperationException : Exception
        {
            public UpdateParametersInvalidOperationException(string message, string fullMessage, bool isInternalProcessingError, bool writeJournal, bool writeTrace, MTraceLevel traceLevel, bool addOperationMessage, int messageCode, CRevResultMessage.ResultType resultType)
                : base(message)
            {
                this.FullMessage = fullMessage;
                this.IsInternalProcessingError = isInternalProcessingError;
                this.WriteJournal = writeJournal;
                this.WriteTrace = writeTrace;
                this.TraceLevel = traceLevel;
                this.AddOperationMessage = addOperationMessage;
                this.MessageCode = messageCode;
                this.ResultType = resultType;
            }

            public string FullMessage { get; }

            public bool IsInternalProcessingError { get; }

            public bool WriteJournal { get; }

            public bool WriteTrace { get; }

            public MTraceLevel TraceLevel { get; }

            public bool AddOperationMessage { get; }

            public int MessageCode { get; }

            public CRevResultMessage.ResultType ResultType { get; }
        }

        #endregion
    }
}
