// Stand-in for the native engine's COperatingAreaInfo (operating area content of a product of one category); no engine here.
using Autodesk.Revit.DB;

public partial class COperatingAreaInfo
{
    public COperatingAreaInfo(BuiltInCategory category)
    {
        this.category = category;
    }

    public BuiltInCategory category { get; }

    public COperatingArea operatingAreaMMDeg { get; set; }
}
