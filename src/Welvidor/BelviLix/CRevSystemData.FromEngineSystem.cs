namespace Welvidor.BelviLix
{
	public partial class CRevSystemData
	{
		/// <summary>
		/// The data of an engine system: its name is both the name and the code, its description
		/// the type name; it names no Revit system or type yet (ids -1).
		/// </summary>
		public unsafe CRevSystemData(CMrvSystem* system)
			: this((short)system->classification(), system->name.ToString(), system->name.ToString(), system->getType(), system->m_sDescription, (int)system->m_group, -1L, -1L)
		{
		}
	}
}
