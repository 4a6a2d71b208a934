using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
	public static class OffSetCrossUtils
	{
		/// <summary>
		/// A tap or spud fitting sits on its host segment and moves with it rather than on its own.
		/// </summary>
		public static bool IsTapFitting(FamilyInstance fi)
		{
			MechanicalFitting fitting = fi?.MEPModel as MechanicalFitting;
			if (fitting == null)
				return false;
			PartType partType = fitting.PartType;
			return partType == PartType.TapPerpendicular || partType == PartType.TapAdjustable
				|| partType == PartType.SpudPerpendicular || partType == PartType.SpudAdjustable;
		}
	}
}
