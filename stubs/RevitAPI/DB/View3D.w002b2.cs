// Stand-in for Autodesk.Revit.DB.View3D of the Autodesk Revit API (the host program, which is not rebuilt): the section box, set by the preview control.
namespace Autodesk.Revit.DB;

public partial class View3D
{
	private BoundingBoxXYZ m_sectionBox;

	public bool IsSectionBoxActive { get; set; }

	public void SetSectionBox(BoundingBoxXYZ boundingBox)
	{
		m_sectionBox = boundingBox;
		IsSectionBoxActive = boundingBox != null;
	}

	public BoundingBoxXYZ GetSectionBox() => m_sectionBox;
}
