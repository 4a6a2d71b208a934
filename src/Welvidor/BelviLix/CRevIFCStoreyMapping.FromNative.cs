namespace Welvidor.BelviLix
{
	public partial class CRevIFCStoreyMapping
	{
		/// <summary>
		/// Copies a native storey map into a new managed mapping; the pointer must be valid.
		/// </summary>
		public static unsafe CRevIFCStoreyMapping fromNative(CStoreyInformationMap* nativeMap)
		{
			CRevIFCStoreyMapping mapping = new CRevIFCStoreyMapping();
			mapping.platformName = nativeMap->m_platformName.ToString();
			mapping.ifcName = nativeMap->m_ifcName.ToString();
			mapping.platformGuid = nativeMap->m_platformGuid.ToString();
			mapping.ifcGuid = nativeMap->m_ifcGuid.ToString();
			mapping.platformPosX = nativeMap->m_platformPosX;
			mapping.platformPosY = nativeMap->m_platformPosY;
			mapping.platformPosZ = nativeMap->m_platformPosZ;
			mapping.ifcPosX = nativeMap->m_ifcPosX;
			mapping.ifcPosY = nativeMap->m_ifcPosY;
			mapping.ifcPosZ = nativeMap->m_ifcPosZ;
			return mapping;
		}
	}
}
