namespace Welvidor.BelviLix
{
	public partial class CRevSystemData
	{
		/// <summary>
		/// The data of an engine system: its classification, name, description (the code), type and
		/// type name. It is no Revit system yet, so both ids are -1.
		/// </summary>
		public unsafe CRevSystemData(CMrvSystem* system)
			: this((short)system->classification(), system->name.ToString(), system->m_sDescription, system->getType(), system->m_typeName.ToString(), 0, -1, -1)
		{
		}
	}
}
