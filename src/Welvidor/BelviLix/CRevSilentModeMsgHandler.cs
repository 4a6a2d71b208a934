/*
 * Collects messages instead of showing them. Each addMessage call adds a localized message to one
 * CRevOperationResult, append adds another result's messages, and getResult hands the result back.
 */
using Welvidor.BelviLix.Interfaces;
using System;

namespace Welvidor.BelviLix
{
    public class CRevSilentModeMsgHandler : IRevMessageHandler
    {
        protected CRevOperationResult m_result;

        public CRevSilentModeMsgHandler()
        {
            m_result = new CRevOperationResult();
        }

        virtual public void addMessage(int msgId, string defaultText)
        {
            // Every message is recorded as an Error, whatever msgId is.
            m_result.Add(new CRevResultMessage(CRevString.localStr(msgId, defaultText),
                                               msgId,
                                               CRevResultMessage.ResultType.Error));
            GC.KeepAlive(this);
        }

        public void append(CRevOperationResult res)
        {
            m_result.append(res);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the held object itself, so messages added later also appear in a result already
        /// handed out.
        /// </summary>
        public CRevOperationResult getResult()
        {
            CRevOperationResult retVal = m_result;
            return retVal;
        }
    }
}
