/*
 * Reads from a zip archive held in m_handle. archiveFileExists reports whether
 * CRevZipIntl.findArchiveEntry finds the named entry, and disposal follows the usual pattern,
 * calling destruct only on the disposing path.
 */
using System;
using Ionic.Zip;
using Welvidor;

namespace Welvidor.BelviLix
{
	public partial class CRevZipReader : IDisposable
	{
		protected CRevZipHandle m_handle;
		protected bool m_disposed;

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected bool archiveFileExists(string file)
		{
			// Make sure that file is found from archive
			ZipEntry entry = null;
			// m_handle must be set before this call, because its file is passed directly to the
			// lookup.
			entry = CRevZipIntl.findArchiveEntry(m_handle.file, file, true);
			GC.KeepAlive(this);
			return (entry != null);
		}

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool disposing)
		{
			if (disposing)
			{
				destruct();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
	}
}
