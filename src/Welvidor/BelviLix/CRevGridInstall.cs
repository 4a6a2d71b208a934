using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;


namespace Welvidor.BelviLix
{
    /// <summary>
    /// Routines for installing product elements on grid
    /// </summary>
    public static class CRevGridInstall
    {
        /// <summary>
        /// Gets point corresponding to cell's center on planar face
        /// </summary>
        /// <param name="face"></param>
        /// <param name="grid"></param>
        /// <param name="cellU"></param>
        /// <param name="cellV"></param>
        /// <returns>XYZ point on face cell or null</returns>
        private static XYZ getCellPoint(PlanarFace face, Welvidor.RevitAPI.Geometry.UVGrid grid, int cellU, int cellV)
        {
            // Returns null when the cell center is missing, lies outside the face boundary, or
            // cannot be evaluated.
            XYZ result = null;
            
            UV cellPoint = grid.GetCellCenter(cellU, cellV);
            if (cellPoint == null)
            {
                return result;
            }
            
            // Grid cells can extend beyond an irregular face; IsInside filters out centers that
            // fall in holes or outside the edges.
            if (!face.IsInside(cellPoint))
            {
                return result;
            }
            
            XYZ pt = null;
            pt = face.Evaluate(cellPoint);
            if (pt == null)
            {
                return result;
            }
            
            result = pt;
			return result;
        }
    }
}
