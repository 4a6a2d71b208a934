/*
 * ApplicationException that records an ElementId, exposed through sourceElement.
 */
using Autodesk.Revit.DB;
using System;

namespace Welvidor.BelviLix
{
    internal class ERevNoRefConnectorsException : ApplicationException
    {
        private ElementId m_eId;

        public ERevNoRefConnectorsException(string message, Exception inner, ElementId elemId) : base(message, inner)
        {
            m_eId = elemId;
        }

        public ERevNoRefConnectorsException(string message, ElementId elemId) : base(message)
        {
            m_eId = elemId;
        }

        /// <summary>
        /// No message is given here, so Message keeps the base exception's default text.
        /// </summary>
        public ERevNoRefConnectorsException(ElementId elemId)
        {
            m_eId = elemId;
        }

        public ElementId sourceElement
        {
            get
            {
                return m_eId;
            }
        }
    }
}
