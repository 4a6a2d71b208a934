/*
 * Wraps one Ionic.Zip ZipFile reference, set at construction or through the file property; isValid
 * reports only whether a file is held, not whether the archive is usable.
 */
using Ionic.Zip;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.BCF
{
	internal class CBcfHandle
	{
		protected ZipFile m_file;

		public CBcfHandle(ZipFile file)
		{
			m_file = file;
		}

		public CBcfHandle()
		{
			m_file = null;
		}

		public ZipFile file
		{
			get 
			{
				ZipFile res = m_file;
				return res;
			}
			set 
			{ 
				m_file = value; 
			}
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			if (m_file == null)
			{
				return false;
			}

			return true;
		}
	}
}
