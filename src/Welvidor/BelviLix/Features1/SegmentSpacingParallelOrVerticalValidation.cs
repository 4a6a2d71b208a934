/*
 * Accepts an element when its curve direction is parallel to the given direction within a 0.01
 * tolerance. When vertical curves are allowed, a vertical curve is also accepted.
 */
namespace Welvidor.BelviLix.Features1
{
	public sealed class SegmentSpacingParallelOrVerticalValidation : Welvidor.BelviLix.Modify.IElementValidation
	{
		private Autodesk.Revit.DB.XYZ _dir;
		private bool _canVertical;

		public SegmentSpacingParallelOrVerticalValidation(Autodesk.Revit.DB.XYZ dir, bool canVertical)
		{
			_dir = dir;
			_canVertical = canVertical;
		}

		public bool IsValid(Autodesk.Revit.DB.Element elem)
		{
			// The using block disposes the curve wrapper after either return.
			using (CRevCurveElement curveElem = new CRevCurveElement(elem))
			{
				if (CRevGeomUtils.isParallel(curveElem.direction, _dir, 0.01))
					return true;

				return _canVertical && curveElem.isVertical();
			}
		}
	}
}
