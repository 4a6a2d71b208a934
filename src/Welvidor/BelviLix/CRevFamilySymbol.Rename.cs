namespace Welvidor.BelviLix
{
	public partial class CRevFamilySymbol
	{
		/// <summary>Gives the family the name, when it has another.</summary>
		public void renameFamily(string name)
		{
			if (m_family != null && !string.IsNullOrEmpty(name) && m_family.Name != name)
				m_family.Name = name;
		}

		/// <summary>Gives the type the name, when it has another.</summary>
		public void renameFamilySymbol(string name)
		{
			if (m_familySymbol != null && !string.IsNullOrEmpty(name) && m_familySymbol.Name != name)
				m_familySymbol.Name = name;
		}
	}
}
