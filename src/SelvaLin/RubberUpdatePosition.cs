using Autodesk.Revit.DB;

namespace SelvaLin
{
    /// <summary>
    /// Called with the cursor's model point while a rubber-band pick runs.
    /// </summary>
    public delegate void RubberUpdatePosition(XYZ mousePos);
}
