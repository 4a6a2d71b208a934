// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.DataStorage of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.ExtensibleStorage;

public partial class DataStorage : Element
{
}
