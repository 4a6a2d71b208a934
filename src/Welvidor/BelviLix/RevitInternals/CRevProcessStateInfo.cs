/*
 * Exposes process-wide state through a static instance: whether a native message-window hook is
 * currently inside a queued function, and a map of candidate elements by id with a point in feet.
 * The queued check answers false when no hook exists or its window is gone, and candidates never
 * returns null, giving an empty dictionary instead. Dispose() releases resources and suppresses
 * finalization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MrvWinInt = Welmefen.BelviLix.Lib.WindowsInterop;

namespace Welvidor.BelviLix.RevitInternals
{
	public partial class CRevProcessStateInfo : IDisposable
	{
		public static CRevProcessStateInfo instance
		{
			get
			{
				return sm_instance;
			}
		}

		public unsafe bool isInQueuedFunction
		{
			get
			{
				if (m_msgWndHook == null)
				{
					return false;
				}
				// Checking the window first avoids querying a hook whose window has been
				// destroyed.
				if (!MrvWinInt.CHookWindowInterop.windowExists((MrvWinInt.CHookWindow*)m_msgWndHook))
				{
					return false;
				}
				bool queued = MrvWinInt.QueuedExecInterop.isInQueuedFunction(m_msgWndHook);

				return queued;
			}
		}

		public IDictionary<long, CCandidateElement> candidates
		{
			get
			{
				IDictionary<long, CCandidateElement> candidates = null;
				candidates = getCandidates();
				if (candidates == null)
				{
					candidates = new Dictionary<long, CCandidateElement>();
				}
				return candidates;
			}
		}

		public partial class CCandidateElement
		{
			public long elementId
			{
				get
				{
					return m_elemId;
				}
			}

            public Autodesk.Revit.DB.XYZ point_ft
			{
				get
				{
					return m_point_ft;
				}
			}

			protected long m_elemId;
			protected Autodesk.Revit.DB.XYZ m_point_ft;
		}

		protected virtual void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool disposing)
		{
			if (disposing)
			{
				releaseResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		protected static CRevProcessStateInfo sm_instance;
		protected unsafe MrvWinInt.CMessageWindowHook* m_msgWndHook;
	}
}
