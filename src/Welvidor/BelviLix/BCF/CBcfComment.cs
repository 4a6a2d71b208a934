/*
 * Holds one comment with its id, text, author, dates and optional links, and decides through
 * isValid whether it is complete. Optional values such as the dates, the linked viewpoint and the
 * replied-to comment are stored as boxed value types, where null means absent. A topic calls
 * isValid on each of its comments and finds them by id.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfComment
	{
		protected Guid m_id;
		protected string m_text;
		protected string m_status;
		/// <summary>
		/// Boxed value where null means no date. isValid rejects the comment while it is null, but
		/// the boxed type itself is not constrained.
		/// </summary>
		protected ValueType m_date;
		protected string m_author;
		protected string m_verbalStatus;
		/// <summary>
		/// Boxed link where null means none. It fails isValid only when it boxes Guid.Empty, so any
		/// other Guid or any other boxed type passes.
		/// </summary>
		protected ValueType m_viewpoint;
		protected ValueType m_replyToComment;
		protected ValueType m_modifiedDate;
		protected string m_modifiedAuthor;

		public CBcfComment()
		{
			m_id = Guid.Empty;
			m_text = null;
			m_status = null;
			m_date = null;
			m_author = null;
			m_verbalStatus = null;
			m_viewpoint = null;
			m_replyToComment = null;
			m_modifiedDate = null;
			m_modifiedAuthor = null;
		}

		public Guid id
		{
			get
			{
				Guid retVal = m_id;
				return retVal;
			}
			set
			{
				m_id = value;
			}
		}

		public string text
		{
			get
			{
				string retVal = m_text;
				return retVal;
			}
			set
			{
				m_text = value;
			}
		}

		public string status
		{
			get
			{
				string retVal = m_status;
				return retVal;
			}
			set
			{
				m_status = value;
			}
		}

		public ValueType date
		{
			get
			{
				ValueType retVal = m_date;
				return retVal;
			}
			set
			{
				m_date = value;
			}
		}

		public string author
		{
			get
			{
				string retVal = m_author;
				return retVal;
			}
			set
			{
				m_author = value;
			}
		}

		public string verbalStatus
		{
			get
			{
				string retVal = m_verbalStatus;
				return retVal;
			}
			set
			{
				m_verbalStatus = value;
			}
		}

		public ValueType viewpoint
		{
			get
			{
				ValueType retVal = m_viewpoint;
				return retVal;
			}
			set
			{
				m_viewpoint = value;
			}
		}

		public ValueType replyToComment
		{
			get
			{
				ValueType retVal = m_replyToComment;
				return retVal;
			}
			set
			{
				m_replyToComment = value;
			}
		}

		public ValueType modifiedDate
		{
			get
			{
				ValueType retVal = m_modifiedDate;
				return retVal;
			}
			set
			{
				m_modifiedDate = value;
			}
		}

		public string modifiedAuthor
		{
			get
			{
				string retVal = m_modifiedAuthor;
				return retVal;
			}
			set
			{
				m_modifiedAuthor = value;
			}
		}

		/// <summary>
		/// Checks run in order and stop at the first failure. The id must not be Guid.Empty; text,
		/// date and author must be non-null; and neither optional link may box Guid.Empty. status,
		/// verbalStatus, modifiedDate and modifiedAuthor are never checked. For example, a comment
		/// with an id, text, author and date but with viewpoint set to Guid.Empty returns false.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool result;
			if (id == Guid.Empty)
			{
				GC.KeepAlive(this);
				result = false;
			}
			else if (text == null)
			{
				GC.KeepAlive(this);
				result = false;
			}
			else if (date == null)
			{
				result = false;
			}
			else if (author == null)
			{
				GC.KeepAlive(this);
				result = false;
			}
			else if (viewpoint != null && viewpoint.Equals(Guid.Empty))
			{
				result = false;
			}
			else if (replyToComment != null && replyToComment.Equals(Guid.Empty))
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
