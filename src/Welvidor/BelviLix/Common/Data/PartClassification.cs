using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// A part type an element stands for: its external part id and its category.
    /// </summary>
    public class PartClassification
    {
        public PartClassification(int partId, BuiltInCategory category)
        {
            PartId = partId;
            Category = category;
        }

        public int PartId { get; }

        public BuiltInCategory Category { get; }
    }
}
