/*
 * Runs the wrapped demand's check inside a Revit transaction named by the given text, then commits
 * it, so any model changes made by the check are saved under that one transaction.
 */
namespace Welvidor.BelviLix
{
    /// <summary>
    /// Decorator that handles the transaction.
    /// </summary>
    public class CRevTransactionDemandDecorator : CRevDemandDecorator
    {
        private string m_trTxt;

        /// <param name="trText">Text to be shown transaction. Not localized!</param>
        public CRevTransactionDemandDecorator(Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand decorable, string trText)
            : base(decorable)
        {
            m_trTxt = trText;
        }

        public override CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            CRevTransaction tr = null;
            CRevOperationResult reResult = null;
            try
            {
                tr = new CRevTransaction(doc, m_trTxt);
                tr.Start();

                // If the commit status is anything other than Committed, an error message is added
                // to the wrapped result, so a check that passed can still come back as a failure.
                reResult = m_decorable.checkDemand(doc);

                Autodesk.Revit.DB.TransactionStatus trStatus = tr.Commit();
                if (trStatus != Autodesk.Revit.DB.TransactionStatus.Committed)
                {
                    reResult.addResultMessage(CRevString.localStr(22692, "Committing changes to project failed."),
                        0,
                        CRevResultMessage.ResultType.Error);
                }

                return reResult;
            }
            finally
            {
                // Disposing in finally also happens when Start or the check throws, so the
                // transaction object never outlives the call.
                if (tr != null) tr.Dispose();
            }
        }
    }
}
