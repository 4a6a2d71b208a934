// Stand-in for Autodesk.Revit.DB.IFailuresPreprocessor of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public interface IFailuresPreprocessor
{
	FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
}
