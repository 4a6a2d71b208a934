/*
 * Holds what is needed to place a tap again: main and branch curve ids, the tap family type,
 * orientations, the previous tap's ids and a lock value, which createTap copies onto the new tap
 * when above zero.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public class CRevTapCurveDataNew
	{
		public ElementId mainCurveId { get; set; }
		public ElementId branchCurveId { get; set; }
		public Autodesk.Revit.DB.Element typeElement { get; set; }
		public long oldTapCalcId { get; set; }
		public ElementId oldTapElemId { get; set; }
		public XYZ facingOrientation { get; set; }
		public XYZ handOrientation { get; set; }
		public int isProductLocked { get; set; }

		public CRevTapCurveDataNew(ElementId mainCurveId, ElementId branchCurveId, Autodesk.Revit.DB.Element typeElement, ElementId oldTapElemId, long oldTapCalcId, XYZ facingOrient, XYZ handOrient, int productLocked)
		{
			this.mainCurveId = mainCurveId;
			this.branchCurveId = branchCurveId;
			this.typeElement = typeElement;
			this.oldTapElemId = oldTapElemId;
			this.oldTapCalcId = oldTapCalcId;
			facingOrientation = facingOrient;
			handOrientation = handOrient;
			isProductLocked = productLocked;
		}
	}
}
