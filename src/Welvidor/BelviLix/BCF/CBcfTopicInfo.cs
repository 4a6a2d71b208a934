/*
 * Carries the descriptive data of a topic: link, priority, boxed index, labels, creation and
 * modification data, assignee, description, type and status, plus an optional BIM snippet,
 * document references and related topic ids. The three collections are created in the constructor
 * and have no setters, so callers fill them in place. isValid inspects only the collections and
 * the snippet, never the scalar fields. A topic calls it when it has topic info attached.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfTopicInfo
	{
		protected string m_referenceLink;
		protected string m_priority;
		/// <summary>
		/// Boxed value where null means no index. isValid does not look at it.
		/// </summary>
		protected ValueType m_index;
		protected List<string> m_labels;
		protected ValueType m_creationDate;
		protected string m_creationAuthor;
		protected ValueType m_modifiedDate;
		protected string m_modifiedAuthor;
		protected string m_assignedTo;
		protected string m_description;
		protected CBcfBimSnippet m_bimSnippet;
		protected IList<CBcfDocumentReference> m_documentReferences;
		/// <summary>
		/// Ids of other topics. Every entry must differ from Guid.Empty for isValid to pass, and
		/// duplicates are not checked.
		/// </summary>
		protected IList<Guid> m_relatedTopics;
		protected string m_topicType;
		protected string m_topicStatus;

		public CBcfTopicInfo()
		{
			m_referenceLink = null;
			m_priority = null;
			m_index = null;
			m_labels = new List<string>();
			m_creationDate = null;
			m_creationAuthor = null;
			m_modifiedDate = null;
			m_modifiedAuthor = null;
			m_assignedTo = null;
			m_description = null;
			m_bimSnippet = null;
			m_documentReferences = new List<CBcfDocumentReference>();
			m_relatedTopics = new List<Guid>();
			m_topicType = null;
			m_topicStatus = null;
		}

		public string referenceLink
		{
			get
			{
				string retVal = m_referenceLink;
				return retVal;
			}
			set
			{
				m_referenceLink = value;
			}
		}

		public string priority
		{
			get
			{
				string retVal = m_priority;
				return retVal;
			}
			set
			{
				m_priority = value;
			}
		}

		public ValueType index
		{
			get
			{
				ValueType retVal = m_index;
				return retVal;
			}
			set
			{
				m_index = value;
			}
		}

		public IList<string> labels
		{
			get
			{
				IList<string> retVal = m_labels;
				return retVal;
			}
		}

		public ValueType creationDate
		{
			get
			{
				ValueType retVal = m_creationDate;
				return retVal;
			}
			set
			{
				m_creationDate = value;
			}
		}

		public string creationAuthor
		{
			get
			{
				string retVal = m_creationAuthor;
				return retVal;
			}
			set
			{
				m_creationAuthor = value;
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

		public string assignedTo
		{
			get
			{
				string retVal = m_assignedTo;
				return retVal;
			}
			set
			{
				m_assignedTo = value;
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

		public CBcfBimSnippet bimSnippet
		{
			get
			{
				CBcfBimSnippet retVal = m_bimSnippet;
				return retVal;
			}
			set
			{
				m_bimSnippet = value;
			}
		}

		public IList<CBcfDocumentReference> documentReferences
		{
			get
			{
				IList<CBcfDocumentReference> retVal = m_documentReferences;
				return retVal;
			}
		}

		public IList<Guid> relatedTopics
		{
			get
			{
				IList<Guid> retVal = m_relatedTopics;
				return retVal;
			}
		}

		public string topicType
		{
			get
			{
				string retVal = m_topicType;
				return retVal;
			}
			set
			{
				m_topicType = value;
			}
		}

		public string topicStatus
		{
			get
			{
				string retVal = m_topicStatus;
				return retVal;
			}
			set
			{
				m_topicStatus = value;
			}
		}

		/// <summary>
		/// Checks labels first: a null label fails, but an empty string passes. Next, the snippet
		/// must be valid if present, each document reference must be non-null and valid, and no
		/// related topic id may be Guid.Empty. With every collection empty and no snippet, the
		/// result is true. For example, relatedTopics holding one real Guid followed by Guid.Empty
		/// returns false when the loop reaches the second entry.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool retVal;
			if (labels != null)
			{
				foreach (string label in labels)
				{
					if (label == null)
					{
						GC.KeepAlive(this);
						return false;
					}
				}
			}
			if (bimSnippet != null && !bimSnippet.isValid())
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else
			{
				if (documentReferences != null)
				{
					foreach (CBcfDocumentReference documentReference in documentReferences)
					{
						if (documentReference == null)
						{
							GC.KeepAlive(this);
							return false;
						}
						if (!documentReference.isValid())
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
				if (relatedTopics != null)
				{
					foreach (Guid relatedTopic in relatedTopics)
					{
						if (relatedTopic == Guid.Empty)
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
				GC.KeepAlive(this);
				retVal = true;
			}
			return retVal;
		}
	}
}
