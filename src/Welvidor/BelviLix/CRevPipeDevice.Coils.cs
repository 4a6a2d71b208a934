namespace Welvidor.BelviLix
{
	public unsafe partial class CRevPipeDevice
	{
		/// <summary>The device's (heating) coil, null when it has none.</summary>
		public CMrvDeviceCoil* coil
		{
			get { return m_coil; }
		}

		/// <summary>The cooling coil of a 4-way valve device, null otherwise.</summary>
		public CMrvDeviceCoil* coolingCoil
		{
			get { return m_coolingCoil; }
		}
	}
}
