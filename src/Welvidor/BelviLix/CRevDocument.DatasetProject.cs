namespace Welvidor.BelviLix
{
	public partial class CRevDocument
	{
		/// <summary>
		/// The engine project that holds the document's product dataset, created on first use
		/// and freed with the document wrapper.
		/// </summary>
		public unsafe CMrvProject* datasetProject()
		{
			if (m_datasetPrj == null)
			{
				m_datasetPrj = MrvNative.createProject();
			}
			return m_datasetPrj;
		}
	}
}
