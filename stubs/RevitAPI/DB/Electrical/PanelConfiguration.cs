// Stand-in for Autodesk.Revit.DB.Electrical.PanelConfiguration of the Autodesk Revit API (the host program, which is not rebuilt): how a panel's circuits are laid out.
namespace Autodesk.Revit.DB.Electrical;

public enum PanelConfiguration
{
	OneColumn = 0,
	TwoColumnsCircuitsAcross = 1,
	TwoColumnsCircuitsDown = 2
}
