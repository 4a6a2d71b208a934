using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Demand that always fails with a custom message.
    /// </summary>
    public class CRevFailDemand : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand
    {
        private string m_message;

        /// <summary>
        /// Creates a demand that fails with the given message.
        /// </summary>
        /// <param name="msg">Error message to be shown.</param>
        public CRevFailDemand(string msg)
        {
            // An empty message would make checkDemand return null, which counts as success, so it
            // is refused.
            if (String.IsNullOrEmpty(msg))
                throw new ArgumentException("\"msg\" cannot be empty.");

            m_message = msg;
        }

        /// <summary>
        /// For derived classes that choose the message themselves.
        /// </summary>
        /// <remarks>
        /// This kind derived classes should override check demand and use
        /// some other message than m_message.
        /// </remarks>
        public CRevFailDemand()
        {
        }

        #region IRevEnvironmentDemand Members
        /// <summary>
        /// Check if demand is fulfilled.
        /// </summary>
        /// <param name="doc">Revit document context.</param>
        /// <returns>
        /// If null, all is fine. 
        /// If not null, there was a problem.
        /// </returns>
        public virtual CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            // No message means nothing to report, so the check passes.
            if (String.IsNullOrEmpty(m_message)) return null;

            CRevOperationResult reResult = new CRevOperationResult();

            reResult.addResultMessage(m_message,
                -1,
                CRevResultMessage.ResultType.Error);
            return reResult;
        }
        #endregion
    }
}
