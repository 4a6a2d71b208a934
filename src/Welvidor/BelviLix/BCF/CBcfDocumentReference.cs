/*
 * Holds a document reference with an optional boxed id, an external flag, the referenced document
 * and a description. isValid checks only the id. A topic info requires each of its references to
 * pass this check.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfDocumentReference
	{
		/// <summary>
		/// Boxed id where null means no id, and null is allowed.
		/// </summary>
		protected ValueType m_id;
		protected bool m_isExternal;
		protected string m_referencedDocument;
		protected string m_description;

		public CBcfDocumentReference()
		{
			m_id = null;
			m_isExternal = false;
			m_referencedDocument = null;
			m_description = null;
		}

		public ValueType id
		{
			get
			{
				ValueType retVal = m_id;
				return retVal;
			}
			set
			{
				m_id = value;
			}
		}

		public bool isExternal
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool retVal = m_isExternal;
				return retVal;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_isExternal = value;
			}
		}

		public string referencedDocument
		{
			get
			{
				string retVal = m_referencedDocument;
				return retVal;
			}
			set
			{
				m_referencedDocument = value;
			}
		}

		public string description
		{
			get
			{
				string retVal = m_description;
				return retVal;
			}
			set
			{
				m_description = value;
			}
		}

		/// <summary>
		/// Fails only when id boxes Guid.Empty. A null id, a missing referencedDocument or a
		/// missing description all still pass.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool result;
			if (id != null && id.Equals(Guid.Empty))
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
	}
}
