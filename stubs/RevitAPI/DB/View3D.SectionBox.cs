// Stand-in for Autodesk.Revit.DB.View3D of the Autodesk Revit API (the host program, which is not rebuilt): the section box members.
namespace Autodesk.Revit.DB;

public partial class View3D
{
	private BoundingBoxXYZ m_sectionBox;

	public bool IsSectionBoxActive { get; set; }

	public void SetSectionBox(BoundingBoxXYZ boundingBox)
	{
		m_sectionBox = new BoundingBoxXYZ { Min = boundingBox.Min, Max = boundingBox.Max };
		IsSectionBoxActive = true;
	}

	public BoundingBoxXYZ GetSectionBox() => m_sectionBox;
}
