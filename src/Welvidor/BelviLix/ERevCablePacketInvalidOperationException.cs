/*
 * Signals an invalid cable packet setup and carries the ids of the elements involved. It holds two
 * localized messages with their codes, one that lists the element ids and one that does not.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class ERevCablePacketInvalidOperationException : Exception
    {
        private List<long> m_elementIds;
        private int m_messageCode;
        private int m_messageWithoutElementIdsCode;
        private string m_messageWithoutElementIds;

        public ERevCablePacketInvalidOperationException(List<long> eIds, int messageCode, string message, int messageWithoutElementIdsCode, string messageWithoutElementIds) : base(message)
        {
            // The id list is copied into a new list, so later changes to the caller's list do not
            // affect the exception.
            m_elementIds = new List<long>(eIds);
            m_messageCode = messageCode;
            m_messageWithoutElementIdsCode = messageWithoutElementIdsCode;
            m_messageWithoutElementIds = messageWithoutElementIds;
        }

        /// <summary>
        /// For errors with no elements attached: the id list is empty, the short message is an
        /// empty string and its code is 0.
        /// </summary>
        public ERevCablePacketInvalidOperationException(int messageCode, string message) : base(message)
        {
            m_elementIds = new List<long>();
            m_messageCode = messageCode;
            m_messageWithoutElementIdsCode = 0;
            m_messageWithoutElementIds = string.Empty;
        }

        public List<long> elementIds { get { return m_elementIds; } }
        public int messageCode { get { return m_messageCode; } }
        public int messageWithoutElementIdsCode { get { return m_messageWithoutElementIdsCode; } }
        public string MessageWithoutElementIds { get { return m_messageWithoutElementIds; } }
    }
}
