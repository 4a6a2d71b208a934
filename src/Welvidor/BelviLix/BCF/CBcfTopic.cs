/*
 * Models a topic with a required id and title, an optional header and topic info, and lists of
 * comments and viewpoints. isValid walks this whole tree, calling isValid on each attached part
 * and list entry, and stops at the first failure. findComment and findViewPoint look up list
 * entries by Guid with a linear scan.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfTopic
	{
		protected Guid m_id;
		protected string m_title;
		protected CBcfHeader m_header;
		protected CBcfTopicInfo m_topicInfo;
		/// <summary>
		/// Created in the constructor and never replaced. comments has no setter, so entries are
		/// added through the returned list.
		/// </summary>
		protected List<CBcfComment> m_comments;
		protected List<CBcfViewpoint> m_viewpoints;

		public CBcfTopic()
		{
			m_id = Guid.Empty;
			m_title = null;
			m_header = null;
			m_topicInfo = null;
			m_comments = new List<CBcfComment>();
			m_viewpoints = new List<CBcfViewpoint>();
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

		public string title
		{
			get
			{
				string retVal = m_title;
				return retVal;
			}
			set
			{
				m_title = value;
			}
		}

		public CBcfHeader header
		{
			get
			{
				CBcfHeader retVal = m_header;
				return retVal;
			}
			set
			{
				m_header = value;
			}
		}

		public CBcfTopicInfo topicInfo
		{
			get
			{
				CBcfTopicInfo retVal = m_topicInfo;
				return retVal;
			}
			set
			{
				m_topicInfo = value;
			}
		}

		public IList<CBcfComment> comments
		{
			get
			{
				IList<CBcfComment> retVal = m_comments;
				return retVal;
			}
		}

		public IList<CBcfViewpoint> viewpoints
		{
			get
			{
				IList<CBcfViewpoint> retVal = m_viewpoints;
				return retVal;
			}
			// Copies the given items into the existing list instead of storing the argument, so an
			// IList taken earlier from the getter sees the new contents. value must be non-null,
			// because AddRange throws on null, and Clear has already emptied the list by that
			// point.
			set
			{
				m_viewpoints.Clear();
				m_viewpoints.AddRange(value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Checks in this order: the id must not be Guid.Empty, title must be non-null, and header
		/// and topicInfo must be valid when present. Then every comment and every viewpoint must be
		/// non-null and valid; empty lists pass. For example, a topic with an id and a title, no
		/// header, and one comment with no author returns false in the comment loop.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool retVal;
			if (id == Guid.Empty)
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else if (title == null)
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else if (header != null && !header.isValid())
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else if (topicInfo != null && !topicInfo.isValid())
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else
			{
				if (comments != null)
				{
					foreach (CBcfComment comment in comments)
					{
						if (comment == null)
						{
							GC.KeepAlive(this);
							return false;
						}
						if (!comment.isValid())
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
				if (viewpoints != null)
				{
					foreach (CBcfViewpoint viewpoint in viewpoints)
					{
						if (viewpoint == null)
						{
							GC.KeepAlive(this);
							return false;
						}
						if (!viewpoint.isValid())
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

		/// <summary>
		/// Returns the first comment whose id equals the argument (CompareTo returns 0), or null
		/// when none matches. Searching for Guid.Empty returns the first comment whose id was never
		/// set.
		/// </summary>
		public CBcfComment findComment(Guid id)
		{
			IEnumerator<CBcfComment> enumerator = null;
			CBcfComment cBcfComment = null;
			enumerator = comments.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					cBcfComment = enumerator.Current;
					Guid obj = cBcfComment.id;
					if (obj.CompareTo(id) == 0)
					{
						GC.KeepAlive(this);
						return cBcfComment;
					}
				}
			}
			finally
			{
				System.Collections.Generic.IEnumerator<CBcfComment> enumerator2 = enumerator;
				if (enumerator2 != null)
				{
					enumerator2.Dispose();
				}
			}
			GC.KeepAlive(this);
			CBcfComment result = null;
			return result;
		}

		/// <summary>
		/// Runs the same search as findComment over the viewpoints list, matching each
		/// CBcfViewpoint.id. Returns null when no entry matches.
		/// </summary>
		public CBcfViewpoint findViewPoint(Guid id)
		{
			IEnumerator<CBcfViewpoint> enumerator = null;
			CBcfViewpoint cBcfViewpoint = null;
			enumerator = viewpoints.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					cBcfViewpoint = enumerator.Current;
					Guid obj = cBcfViewpoint.id;
					if (obj.CompareTo(id) == 0)
					{
						GC.KeepAlive(this);
						return cBcfViewpoint;
					}
				}
			}
			finally
			{
				System.Collections.Generic.IEnumerator<CBcfViewpoint> enumerator2 = enumerator;
				if (enumerator2 != null)
				{
					enumerator2.Dispose();
				}
			}
			GC.KeepAlive(this);
			CBcfViewpoint result = null;
			return result;
		}
	}
}
