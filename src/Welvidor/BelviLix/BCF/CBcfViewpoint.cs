/*
 * Links a topic to a viewpoint through an id and the names of its viewpoint and snapshot files. A
 * topic finds these entries by id with findViewPoint.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfViewpoint
	{
		protected Guid m_id;
		protected string m_viewpointFile;
		protected string m_snapshotFile;

		public CBcfViewpoint()
		{
			m_id = Guid.Empty;
			m_viewpointFile = null;
			m_snapshotFile = null;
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

		public string viewpointFile
		{
			get
			{
				string retVal = m_viewpointFile;
				return retVal;
			}
			set
			{
				m_viewpointFile = value;
			}
		}

		public string snapshotFile
		{
			get
			{
				string retVal = m_snapshotFile;
				return retVal;
			}
			set
			{
				m_snapshotFile = value;
			}
		}

		/// <summary>
		/// Requires an id other than Guid.Empty and at least one of the two file names. For
		/// example, an id with only snapshotFile set is valid, but an id with both names null is
		/// not.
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
			else if (viewpointFile == null && snapshotFile == null)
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
