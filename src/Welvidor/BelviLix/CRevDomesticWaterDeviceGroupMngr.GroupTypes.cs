using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public partial class CRevDomesticWaterDeviceGroupMngr
	{
		/// <summary>
		/// The device group types: (group id, group name, its subgroups (id, name)), as the type
		/// tree shows them; the subgroup-to-group index is kept beside them.
		/// </summary>
		public static List<Tuple<int, string, List<Tuple<int, string>>>> groupTypes()
		{
			if (sm_groupTypeList == null)
			{
				sm_groupTypeList = new List<Tuple<int, string, List<Tuple<int, string>>>>();
				sm_groupDict.Clear();
			}
			return sm_groupTypeList;
		}

		/// <summary>The names of a subgroup and of the group it belongs to; false for an unknown subgroup.</summary>
		public static bool getGroupNamesBySubGroup(int subGroupId, ref string groupName, ref string subGroupName)
		{
			if (!sm_groupDict.TryGetValue(subGroupId, out int groupId))
				return false;
			foreach (Tuple<int, string, List<Tuple<int, string>>> group in groupTypes())
			{
				if (group.Item1 != groupId)
					continue;
				Tuple<int, string> subGroup = group.Item3.Find(s => s.Item1 == subGroupId);
				if (subGroup == null)
					return false;
				groupName = group.Item2;
				subGroupName = subGroup.Item2;
				return true;
			}
			return false;
		}
	}
}
