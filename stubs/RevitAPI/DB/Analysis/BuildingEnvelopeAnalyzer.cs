// Stand-in for Autodesk.Revit.DB.Analysis.BuildingEnvelopeAnalyzer of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Analysis;

/// <summary>Finds the elements that bound a building; the add-in only holds a field of this type.</summary>
public partial class BuildingEnvelopeAnalyzer
{
}
