namespace Welvidor.BelviLix.RevitInternals
{
	public partial class CRevProcessStateInfo
	{
		/// <summary>
		/// Frees the message window hook; the shared instance is this one no more.
		/// </summary>
		protected unsafe void releaseResources()
		{
			if (m_msgWndHook != null)
			{
				NativeHeap.Free(m_msgWndHook);
				m_msgWndHook = null;
			}
			if (sm_instance == this)
			{
				sm_instance = null;
			}
		}
	}
}
