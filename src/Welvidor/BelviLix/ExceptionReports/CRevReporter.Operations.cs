using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.ExceptionReports
{
    public partial class CRevReporter
    {
        public void initForCommand(object cmd, ExternalCommandData cmdData)
        {
            string cmdName = getOperationInfo(cmd);

            if (string.IsNullOrEmpty(cmdName))
                cmdName = "UnknownCommand";

            addOperation(cmdName);
        }

        /// <summary>
        /// A session starts with no operations running.
        /// </summary>
        public void initForSession(UIControlledApplication app)
        {
            m_reportData.currentOperations.Clear();
            addOperation("Session");
        }

        public void closeForCommand()
        {
            removeOperation();
        }

        public void closeForSession()
        {
            removeOperation();
        }

        /// <summary>
        /// An updater tells its own name; anything else is named by its class.
        /// </summary>
        protected string getOperationInfo(object op)
        {
            if (op == null)
                return null;
            if (op is IUpdater updater)
                return updater.GetUpdaterName();
            return op.GetType().FullName;
        }

        /// <summary>
        /// Pops the most recent operation; closing with none running does nothing.
        /// </summary>
        protected void removeOperation()
        {
            if (m_reportData.currentOperations.Count > 0)
                m_reportData.currentOperations.Pop();
        }
    }
}
