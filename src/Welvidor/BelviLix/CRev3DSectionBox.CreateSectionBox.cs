using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
	public partial class CRev3DSectionBox
	{
		/// <summary>
		/// Boxes the elements, grown by the offset (mm) of the settings, in the chosen 3D view or in
		/// a new one, and shows that view; tiles the windows when asked. False when no element has
		/// a bounding box or no 3D view is chosen.
		/// </summary>
		public bool createSectionBox(List<Element> elements, CRev3DSectionBoxDialogData data)
		{
			XYZ min = null;
			XYZ max = null;
			foreach (Element element in elements)
			{
				BoundingBoxXYZ elementBox = element.get_BoundingBox(null);
				if (elementBox == null)
				{
					continue;
				}
				min = min == null ? elementBox.Min : new XYZ(System.Math.Min(min.X, elementBox.Min.X), System.Math.Min(min.Y, elementBox.Min.Y), System.Math.Min(min.Z, elementBox.Min.Z));
				max = max == null ? elementBox.Max : new XYZ(System.Math.Max(max.X, elementBox.Max.X), System.Math.Max(max.Y, elementBox.Max.Y), System.Math.Max(max.Z, elementBox.Max.Z));
			}
			if (min == null)
			{
				return false;
			}
			double offset = UnitUtils.ConvertToInternalUnits(data.selectedOffset, UnitTypeId.Millimeters);
			XYZ grow = new XYZ(offset, offset, offset);
			BoundingBoxXYZ box = new BoundingBoxXYZ { Min = min - grow, Max = max + grow };

			View3D view;
			using (Transaction tr = new Transaction(m_document, CRevString.localStr(56902, "3D section box")))
			{
				tr.Start();
				if (data.isCreateNewViewChecked)
				{
					ViewFamilyType viewType = new FilteredElementCollector(m_document).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
						.FirstOrDefault(type => type.ViewFamily == ViewFamily.ThreeDimensional);
					view = viewType != null ? View3D.CreateIsometric(m_document, viewType.Id) : null;
					if (view != null)
					{
						view.Name = data.newViewName;
						if (data.selectedTemplateView != null)
						{
							view.ViewTemplateId = data.selectedTemplateView.Id;
						}
					}
				}
				else
				{
					view = data.selectedView as View3D;
				}
				if (view == null)
				{
					tr.RollBack();
					return false;
				}
				view.SetSectionBox(box);
				tr.Commit();
			}
			m_uiDocument.ActiveView = view;
			if (data.isTileViewsChecked)
			{
				m_uiApplication.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.TileWindows));
			}
			return true;
		}
	}
}
