using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BelviLixUtil;

namespace RalreRen
{
  public partial class GridClearHeightAnalysisContainer
  {
    /// <summary>
    /// Classifies every cell by testing its corners against the room's boundary loops, taken as
    /// polygons in plan, with the same labels as UpdateGridPosition_Room. Throws when the room has
    /// no boundary, so that the caller falls back to Room.IsPointInRoom.
    /// </summary>
    void UpdateGridPosition_PointArray(Autodesk.Revit.DB.Architecture.Room room, double pointZ)
    {
      var loops = room.GetBoundarySegments(new SpatialElementBoundaryOptions())
        .Select(loop => loop.SelectMany(segment => segment.GetCurve().Tessellate()).ToList())
        .Where(points => points.Count > 2)
        .ToList();
      if (loops.Count == 0)
      {
        throw new System.InvalidOperationException("The room has no boundary.");
      }

      int totalTipLength = m_gridAndGridValueMap.Count / 1000;
      ProgressManager.GetInstance().ProgressAddNewRange(totalTipLength, 0.1);
      int tip = -1;
      foreach (var gridAndGridValue in m_gridAndGridValueMap)
      {
        tip = tip + 1;
        if (tip % 1000 == 0)
        {
          ProgressManager.GetInstance().ProgressIncrementStable();
        }
        var grid = gridAndGridValue.Key;
        double xStart = grid.m_rowIndex * m_unitLength + m_minX;
        double xEnd = System.Math.Min(xStart + m_unitLength, m_maxX);
        double yStart = grid.m_columnIndex * m_unitWidth + m_minY;
        double yEnd = System.Math.Min(yStart + m_unitWidth, m_maxY);

        bool leftBottom = IsInLoops(loops, xStart, yStart);
        bool rightBottom = IsInLoops(loops, xEnd, yStart);
        bool rightTop = IsInLoops(loops, xEnd, yEnd);
        bool leftTop = IsInLoops(loops, xStart, yEnd);
        var value = gridAndGridValue.Value;
        if (!leftBottom && !rightBottom && !rightTop && !leftTop)
        {
          value.m_gridPosition = GridPosition.OuterOfBoundary;
        }
        else if (leftBottom && rightBottom && rightTop && leftTop)
        {
          value.m_gridPosition = GridPosition.InnerOfBoundary;
        }
        else
        {
          value.m_gridPosition = GridPosition.IntersectionWithBoundary;
        }
        value.m_isLeftBottomPointInner = leftBottom;
        value.m_isRightBottomPointInner = rightBottom;
        value.m_isRightTopPointInner = rightTop;
        value.m_isLeftTopPointInner = leftTop;
      }
    }

    /// <summary>
    /// Even-odd rule over all loops, so a point in an inner loop (a hole) is outside.
    /// </summary>
    static bool IsInLoops(List<List<XYZ>> loops, double x, double y)
    {
      bool inside = false;
      foreach (var points in loops)
      {
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
          XYZ a = points[i], b = points[j];
          if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
          {
            inside = !inside;
          }
        }
      }
      return inside;
    }
  }
}
