// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public partial class UIApplication
{
	public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
	{
		Application = application;
	}

	public Autodesk.Revit.ApplicationServices.Application Application { get; }

	public UIDocument ActiveUIDocument { get; set; }
}
