using Autodesk.Revit.DB;

namespace SelvaLin
{
    /// <summary>
    /// Temporary graphics that follow the cursor during a rubber-band pick.
    /// </summary>
    public interface IRubberDraw
    {
        void OnRubberUpdatePosition(XYZ mousePos, string suffixText);

        void OnRubberStop();
    }
}
