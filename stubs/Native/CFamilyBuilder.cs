// Stand-in for the native engine's CFamilyBuilder (builds family content from product data); no engine here.
using Autodesk.Revit.DB;

public partial class CFamilyBuilder
{
    // No engine symbol data here: no 2D symbol is added.
    public bool add2DSymbol(bool visibleInPlan, Document familyDocument)
    {
        return false;
    }
}
