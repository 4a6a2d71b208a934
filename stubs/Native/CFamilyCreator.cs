// Stand-in for the maker's family creator (Welvidor.RevitCommonUtils.CFamilyCreator, whose geometry comes from the native engine); no engine here.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class CFamilyCreator
{
    /// <summary>
    /// Places the operating area content into the 3D family; its solid is built by the engine
    /// from the area's shape and angles, so with no engine nothing is placed and false is returned.
    /// </summary>
    public static bool placeOprTo3DRFA(Document familyDocument, CProductImportedContentInfoSet contentInfoSet, string designPath, int contentIndex, BuiltInCategory category)
    {
        return false;
    }
}
