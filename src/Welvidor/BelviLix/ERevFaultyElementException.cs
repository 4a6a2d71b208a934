/*
 * Exception tied to one faulty element, carrying its document and ElementId when built from them.
 * Message is overridden to return the stored text, so the constructors that don't pass the message
 * to the base still report it.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using System;

namespace Welvidor.BelviLix
{
    internal partial class ERevFaultyElementException : Exception
    {
        private Document m_document;
        private ElementId m_elementId;

        private string m_message;

        public ERevFaultyElementException(string message, Exception inner) : base(message, inner)

        {
            m_message = message;
        }

        public ERevFaultyElementException(string message) : base(message) { m_message = message; }

        public ERevFaultyElementException(Document document, long eId, string message)
        {
            m_document = document;
            m_elementId = ElemId.Create(eId);
            m_message = message;
        }

        /// <summary>
        /// elem is dereferenced at once, so it must not be null. Its 64-bit id is converted to an
        /// ElementId.
        /// </summary>
        public ERevFaultyElementException(CRevElement elem, string message)
        {
            m_elementId = ElemId.Create(elem.Id64);
            m_document = elem.OwnerDocument;
            m_message = message;
        }

        public ElementId elementId { get { return m_elementId; } }

        public Document document { get { return m_document; } }

        public override string Message { get { return m_message; } }
    }
}
