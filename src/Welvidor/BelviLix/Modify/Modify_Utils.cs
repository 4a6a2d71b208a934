/*
 * Element checks for picking and validating MEP elements. The IElementValidation types return true
 * for accepted elements, and the ISelectionFilter types decide what may be picked. Most checks
 * first convert the category to a BuiltInCategory and then require the exact runtime type, so a
 * subclass of a listed Revit type fails the GetType equality test. Each selection filter here
 * accepts every reference, so only AllowElement limits picking.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Accepts a pipe, duct, cable tray or conduit segment only when that kind's flag is set. With
	/// all four flags false, every element is rejected.
	/// </summary>
	public sealed class SegmentCategoryFileterFilterValidation : IElementValidation
	{
		private bool _isCheckDucts;
		private bool _isCheckPipes;
		private bool _isCheckCableTrays;
		private bool _isCheckConduits;

		public SegmentCategoryFileterFilterValidation(bool isCheckDucts, bool isCheckPipes, bool isCheckCableTrays, bool isCheckConduits)
		{
			_isCheckDucts = isCheckDucts;
			_isCheckPipes = isCheckPipes;
			_isCheckCableTrays = isCheckCableTrays;
			_isCheckConduits = isCheckConduits;
		}

		// 파이프,덕트,트레이,컨듀어
		public bool IsValid(Autodesk.Revit.DB.Element element)
		{
			// A null category rejects the element before the category lookup, which needs a
			// category id.
			Autodesk.Revit.DB.Category category = element.Category;
			if (element.Category == null)
				return false;

			BuiltInCategory builtInCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id);
			// There are two gates. The category must be one of the four segment categories, and
			// the runtime type must match the class whose flag is on. For example, a Pipe passes
			// the category test but fails when isCheckPipes is false.
			if ((builtInCategory == BuiltInCategory.OST_PipeCurves) || (builtInCategory == BuiltInCategory.OST_DuctCurves) ||
				(builtInCategory == BuiltInCategory.OST_Conduit) || (builtInCategory == BuiltInCategory.OST_CableTray))
			{
				if (((_isCheckPipes == true) && (element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe)))
					|| ((_isCheckDucts == true) && (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct)))
					|| ((_isCheckConduits == true) && (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit)))
					|| ((_isCheckCableTrays == true) && (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray))))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Accepts elements that can take an offset. These are pipes and ducts with their insulation,
	/// conduits, cable trays, and FamilyInstances in a fitting or accessory category that are not
	/// tap fittings.
	/// </summary>
	public class OffsetFilterValidation : IElementValidation
	{
		public OffsetFilterValidation() { }

		public virtual bool IsValid(Autodesk.Revit.DB.Element element)
		{
			Autodesk.Revit.DB.Category category = element.Category;
			if (element.Category == null)
				return false;

			BuiltInCategory builtInCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id);
			// Insulation, fitting and accessory categories pass this first test. The type checks
			// below decide the result.
			if ((builtInCategory == BuiltInCategory.OST_PipeCurves) || (builtInCategory == BuiltInCategory.OST_DuctCurves) ||
				(builtInCategory == BuiltInCategory.OST_Conduit) || (builtInCategory == BuiltInCategory.OST_CableTray) ||
				(builtInCategory == BuiltInCategory.OST_PipeInsulations) || (builtInCategory == BuiltInCategory.OST_DuctInsulations) ||
				(builtInCategory == BuiltInCategory.OST_PipeFitting) || (builtInCategory == BuiltInCategory.OST_DuctFitting) ||
				(builtInCategory == BuiltInCategory.OST_CableTrayFitting) || (builtInCategory == BuiltInCategory.OST_ConduitFitting) ||
				(builtInCategory == BuiltInCategory.OST_PipeAccessory) || (builtInCategory == BuiltInCategory.OST_DuctAccessory))
			{
				if ((element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray)))
				{
					return true;
				}
				else if (element.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
				{
					// A FamilyInstance in any listed category, such as a pipe fitting, passes
					// unless IsTapFitting returns true for it.
					if (!OffSetCrossUtils.IsTapFitting(element as Autodesk.Revit.DB.FamilyInstance))
						return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Keeps the inherited IsValid unchanged and adds IsVerticalPipeSegment, a separate check that
	/// the base IsValid does not call.
	/// </summary>
	public class HorizontalOffsetFilterValidation : OffsetFilterValidation
	{
		public bool IsVerticalPipeSegment(Autodesk.Revit.DB.MEPCurve mepCurve)
		{
			bool isVert = false;
			// The wrapper is disposed at the end of the block, so the flag is copied out before
			// that.
			using (CRevCurveElement mepCurve2 = new CRevCurveElement(mepCurve))
			{
				isVert = mepCurve2.isVertical();
			}
			return isVert;
		}
	}

	/// <summary>
	/// Lets the user pick pipe, duct, conduit or cable tray segments and pipe or duct insulation.
	/// Fittings and accessories are refused because neither their categories nor FamilyInstance
	/// appear in the lists.
	/// </summary>
	public class SegmentBreakFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public virtual bool AllowElement(Autodesk.Revit.DB.Element element)
		{
			Autodesk.Revit.DB.Category category = element.Category;
			if (element.Category == null)
				return false;

			BuiltInCategory builtInCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id);
			if ((builtInCategory == BuiltInCategory.OST_PipeCurves) || (builtInCategory == BuiltInCategory.OST_PipeInsulations)
				|| (builtInCategory == BuiltInCategory.OST_DuctCurves) || (builtInCategory == BuiltInCategory.OST_DuctInsulations)
				|| (builtInCategory == BuiltInCategory.OST_Conduit) || (builtInCategory == BuiltInCategory.OST_CableTray))
			{
				if ((element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray)))
					return true;
			}
			return false;
		}
		public virtual bool AllowReference(Autodesk.Revit.DB.Reference refer, Autodesk.Revit.DB.XYZ point)
		{
			return true;
		}
	}
}
namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Applies the same category and type rule as SegmentBreakFilter, so ducts, conduits, cable
	/// trays and duct insulation are admitted as well as pipes.
	/// </summary>
	public class PipeFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public virtual bool AllowElement(Autodesk.Revit.DB.Element element)
		{
			Autodesk.Revit.DB.Category category = element.Category;
			if (element.Category == null)
				return false;

			BuiltInCategory builtInCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id);
			if ((builtInCategory == BuiltInCategory.OST_PipeCurves) || (builtInCategory == BuiltInCategory.OST_PipeInsulations)
				|| (builtInCategory == BuiltInCategory.OST_DuctCurves) || (builtInCategory == BuiltInCategory.OST_DuctInsulations)
				|| (builtInCategory == BuiltInCategory.OST_Conduit) || (builtInCategory == BuiltInCategory.OST_CableTray))
			{
				if ((element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit))
					|| (element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray)))
					return true;
			}
			return false;
		}
		public virtual bool AllowReference(Autodesk.Revit.DB.Reference refer, Autodesk.Revit.DB.XYZ point) { return true; }
	}
}
namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Checks only the exact runtime type, with no category lookup. Pipe and PipeInsulation pass,
	/// and everything else fails, including Duct.
	/// </summary>
	public sealed class PipeFilterValidation : IElementValidation
	{
		public PipeFilterValidation() { }

		public bool IsValid(Autodesk.Revit.DB.Element elem)
		{
			if ((elem.GetType() != typeof(Autodesk.Revit.DB.Plumbing.Pipe))
					&& (elem.GetType() != typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation)))
				return false;

			return true;
		}
	}
}
namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Checks the category alone, so anything in OST_PipeCurves passes without a type test. A null
	/// element or null category is rejected rather than dereferenced.
	/// </summary>
	public class PipeSegmentFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public virtual bool AllowElement(Autodesk.Revit.DB.Element element)
		{
			if (null != element && null != element.Category)
			{
				Autodesk.Revit.DB.BuiltInCategory bcId = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
				if (Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves != bcId)
					return false;
				else
					return true;
			}
			return false;
		}
		public virtual bool AllowReference(Autodesk.Revit.DB.Reference refer, Autodesk.Revit.DB.XYZ point) { return true; }
	}
}
namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Accepts the pipe, duct and cable tray curve categories by category alone. Conduits are not
	/// listed, so they are rejected.
	/// </summary>
	public class MepSegmentFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public virtual bool AllowElement(Autodesk.Revit.DB.Element element)
		{
			if (null != element && null != element.Category)
			{
				Autodesk.Revit.DB.BuiltInCategory bcId = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
				if (Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves != bcId && Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves != bcId && Autodesk.Revit.DB.BuiltInCategory.OST_CableTray != bcId)
					return false;
				else
					return true;
			}
			return false;
		}
		public virtual bool AllowReference(Autodesk.Revit.DB.Reference refer, Autodesk.Revit.DB.XYZ point) { return true; }
	}
}
