/*
 * Holds the list of IFC file entries for a topic and reports whether that list is acceptable. The
 * list is created once in the constructor and has no setter, so callers fill it through the
 * returned IList.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfHeader
	{
		protected List<CBcfIfcFile> m_ifcFiles;

		public CBcfHeader()
		{
			m_ifcFiles = new List<CBcfIfcFile>();
		}

		public IList<CBcfIfcFile> ifcFiles
		{
			get
			{
				IList<CBcfIfcFile> retVal = m_ifcFiles;
				return retVal;
			}
		}

		/// <summary>
		/// Returns false at the first null entry or the first entry whose own isValid fails; an
		/// empty list is valid. Because CBcfIfcFile.isValid returns true, only null entries can
		/// make this fail. The finally block disposes the enumerator on every exit, including the
		/// early returns.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			IEnumerator<CBcfIfcFile> enumerator = null;
			CBcfIfcFile cBcfIfcFile = null;
			if (ifcFiles != null)
			{
				enumerator = ifcFiles.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						cBcfIfcFile = enumerator.Current;
						if (cBcfIfcFile == null)
						{
							GC.KeepAlive(this);
							bool result = false;
							return result;
						}
						if (!cBcfIfcFile.isValid())
						{
							GC.KeepAlive(this);
							bool result2 = false;
							return result2;
						}
					}
				}
				finally
				{
					System.Collections.Generic.IEnumerator<CBcfIfcFile> enumerator2 = enumerator;
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
			}
			GC.KeepAlive(this);
			return true;
		}
	}
}
