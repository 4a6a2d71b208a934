using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevOutlineComparer
    {
        /// <summary>
        /// Orders outlines along the sort direction: by where they start when locations are
        /// compared, otherwise by how far they reach along it.
        /// </summary>
        public int Compare(Outline x, Outline y)
        {
            return key(x).CompareTo(key(y));
        }

        private double key(Outline outline)
        {
            XYZ direction = m_sortDirection ?? XYZ.BasisX;
            if (m_compareLocation)
                return outline.MinimumPoint.DotProduct(direction);
            return (outline.MaximumPoint - outline.MinimumPoint).DotProduct(direction);
        }
    }
}
