/*
 * Holds the string keys of the global changers and a static dictionary that maps such keys to
 * IGlobalChanger instances.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix.FindAndReplace
{
	internal static class CGlobalChanges
	{
		public static readonly string ChangerId_WaterDeviceGroupRU = "RUWaterDeviceGroup";
		public static readonly string ChangerId_WaterDeviceGroupDIN = "DINWaterDeviceGroup";
		public static readonly string ChangerId_VAVZone = "VAVZone";

		private static Dictionary<string, IGlobalChanger> sm_changers = new Dictionary<string, IGlobalChanger>();
	}
}
