using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevProductOffsetProvider
	{
		/// <summary>
		/// Takes the element's current offsets above the level (mm): installation, top, bottom,
		/// and the connection in the middle; and the collar of its product as the project gives
		/// it. An upward collar: the top and the connection move with the collar. False without
		/// an element or a project.
		/// </summary>
		public unsafe bool init(CMrvProject* sourceProject, CRevElement element, Level level)
		{
			if (element == null || sourceProject == null)
				return false;

			m_level = level;
			double levelElevation_mm = level != null ? UnitUtils.ConvertFromInternalUnits(level.ProjectElevation, UnitTypeId.Millimeters) : 0.0;

			double min_mm = 0;
			double max_mm = 0;
			element.getOffset(&min_mm, &max_mm);
			m_offsetBottom = min_mm - levelElevation_mm;
			m_offsetTop = max_mm - levelElevation_mm;

			double elevation_ft = 0;
			m_offsetInst = element.getElevation(ref elevation_ft) ? UnitUtils.ConvertFromInternalUnits(elevation_ft, UnitTypeId.Millimeters) : m_offsetBottom;
			m_useCenterOffset = true;
			m_offsetConn = (m_offsetTop - m_offsetBottom) / 2 + m_offsetBottom;

			FamilyInstance instance = element.element as FamilyInstance;
			if (instance != null && instance.Symbol != null)
			{
				using (CRevProduct product = CRevProduct.create(instance.Symbol))
				{
					product.fetchQmodelCollarData(sourceProject);
					m_hasAdjustableCollar = product.hasAdjustableCollar;
					m_collarDiameter = product.collarDiameter;
					m_collarWidth = product.collarWidth;
					m_collarHeight = product.collarHeight;
					m_activeCollarLength = Math.Max(0.0, product.collarLength);
					m_collarLengthMin = (int)Math.Max(0.0, product.collarLengthMin);
					m_collarLengthMax = (int)Math.Max(0.0, product.collarLengthMax);
				}
			}
			m_hasVerticalCollar = m_hasAdjustableCollar;
			m_hasUpwardCollar = true;
			m_movesWithCollar = new List<int> { (int)CRevCollarAdjustmentPoint.Top, (int)CRevCollarAdjustmentPoint.Connection };
			return true;
		}
	}
}
