// Stand-in for the native engine's CBelviLixFamilyCategories (the Revit categories of the add-in's product families); no engine here.
using Autodesk.Revit.DB;

public static partial class CBelviLixFamilyCategories
{
    /// <summary>The category of the add-in's (electrical) device families, as the element's category id.</summary>
    public static long BELVILIX_DEVICE()
    {
        return (long)BuiltInCategory.OST_ElectricalFixtures;
    }
}
