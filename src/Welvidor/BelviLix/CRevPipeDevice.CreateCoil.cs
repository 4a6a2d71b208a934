namespace Welvidor.BelviLix
{
	public unsafe partial class CRevPipeDevice
	{
		/// <summary>
		/// Takes the device's heating coil, and the cooling coil a 4-way valve device also has,
		/// with their nominal values from the project's dataset; a coil the product lacks stays
		/// null.
		/// </summary>
		protected void createCoil(CMrvProject* project)
		{
			m_coil = MrvNative.deviceCoil(project, productFamilyId, productId, CMrvDeviceCoil.coilTypeFlag.COIL_HEATING);
			m_coolingCoil = MrvNative.deviceCoil(project, productFamilyId, productId, CMrvDeviceCoil.coilTypeFlag.COIL_COOLING);
		}
	}
}
