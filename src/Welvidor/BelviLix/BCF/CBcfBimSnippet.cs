/*
 * Holds one BIM snippet record in four settable fields: a type, a reference, a reference schema
 * and an external flag. isValid reports whether the two required fields are present. A topic info
 * checks its snippet through this method, but only when one is attached.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfBimSnippet
	{
		protected string m_snippetType;
		protected bool m_isExternal;
		protected string m_reference;
		protected string m_referenceSchema;

		public CBcfBimSnippet()
		{
			m_snippetType = null;
			m_isExternal = false;
			m_reference = null;
			m_referenceSchema = null;
		}

		public string snippetType
		{
			get
			{
				string retVal = m_snippetType;
				return retVal;
			}
			set
			{
				m_snippetType = value;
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

		public string reference
		{
			get
			{
				string retVal = m_reference;
				return retVal;
			}
			set
			{
				m_reference = value;
			}
		}

		public string referenceSchema
		{
			get
			{
				string retVal = m_referenceSchema;
				return retVal;
			}
			set
			{
				m_referenceSchema = value;
			}
		}

		/// <summary>
		/// Returns true only when both snippetType and reference are non-null. referenceSchema and
		/// isExternal are never checked, so a snippet with a type and a reference but no schema
		/// passes. An empty string counts as present.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool result;
			if (snippetType == null)
			{
				GC.KeepAlive(this);
				result = false;
			}
			else if (reference == null)
			{
				GC.KeepAlive(this);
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
