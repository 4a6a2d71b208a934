using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CVoidElement
    {
        /// <summary>
        /// The void's own shape: its box as a solid; null when the void has no box.
        /// </summary>
        protected Solid getSolid()
        {
            return m_box_ft != null ? m_box_ft.getSolid() : null;
        }

        /// <summary>
        /// The shape clashes are checked with: the void's box grown on every side by the user
        /// setting's check inflation; null when the void has no box.
        /// </summary>
        protected Solid getCheckSolid()
        {
            if (m_box_ft == null || m_box_ft.boundingBox == null)
                return null;
            double inflate_ft = (CUserSettings.instance != null ? CUserSettings.instance.checkSolidInflate_mm : 0.0) / 304.8;
            BoundingBox b = m_box_ft.boundingBox;
            BoundingBox grown = new BoundingBox(new XYZ(b.MinX - inflate_ft, b.MinY - inflate_ft, b.MinZ - inflate_ft), new XYZ(b.MaxX + inflate_ft, b.MaxY + inflate_ft, b.MaxZ + inflate_ft));
            return CBoxSolidMapper.resultFor(grown, m_box_ft.coordSystem);
        }
    }
}
