/*
 * Gives the zip writer a disposal entry point, which forwards to destruct when disposing, and
 * defines CRevZipException, an Exception subclass with the three usual constructors.
 */
using System;
using Ionic.Zip;
using Welvidor;

namespace Welvidor.BelviLix
{
	public partial class CRevZipWriter : IDisposable
	{
		protected CRevZipHandle m_handle;
		protected bool m_disposed;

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

	public class CRevZipException : Exception
	{
		public CRevZipException(String message, Exception innerException) : base(message, innerException) { }
		public CRevZipException(String message) : base(message) { }
		public CRevZipException() { }
    }
}
