using Welvidor.BelviLix.Command.Batch;

namespace Welvidor.BelviLix
{
    public partial class CExtAddBendSymbols
    {
        /// <summary>
        /// The batch run: the same tasks as an interactive run, in the environment that
        /// BatchCommandContext has prepared; a failure is one error message in the result.
        /// </summary>
        public virtual CRevOperationResult Run(BatchCommandData data)
        {
            m_uiApplication = data.UiApplication;
            m_uiDocument = m_uiApplication.ActiveUIDocument;

            CRevOperationResult result = new CRevOperationResult();
            if (!performCommandTasks())
            {
                result.addResultMessage(CRevString.localStr(45550, "Failed"), 45550, CRevResultMessage.ResultType.Error);
            }
            return result;
        }
    }
}
