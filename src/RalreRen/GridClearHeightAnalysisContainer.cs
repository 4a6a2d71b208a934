/*
 * Divides a rectangular plan area into square cells, works out a clear height for each cell, and
 * turns the cells into thin colored solids. The constructor fills a map from cell index to cell
 * value, and every cell starts at the top offset. UpdateGridClearHeightByAABB is then called once
 * per element bounding box to lower cell clear heights. UpdateGridPosition or
 * SetAllGridsInnerPosition marks where each cell lies relative to a room. CreateGridSolids reads
 * both results, picks a color band from each cell's height in millimetres and extrudes the cell
 * rectangle; all coordinates are in feet.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BelviLixUtil;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalreRen
{
  public partial class GridClearHeightAnalysisContainer : IDisposable
  {
    /// <summary>
    /// These hold the plan extent of the analysed area and the vertical range given to every cell,
    /// all in feet.
    /// </summary>
    double m_minX, m_maxX, m_minY, m_maxY, m_bottomOffset, m_topOffset;
    /// <summary>
    /// The map is keyed through GridComparer. Each key is a (row, column) cell index, with rows
    /// counted along X and columns along Y from the minimum corner.
    /// </summary>
    Dictionary<Grid, GridValue> m_gridAndGridValueMap;
    Autodesk.Revit.DB.Document m_mainDoc;
    /// <summary>
    /// This is the cell size along X. The initial value equals 500 mm in feet, but the constructor
    /// replaces it with gridSize.
    /// </summary>
    double m_unitLength = 1.6404199475065617;
    double m_unitWidth = 1.6404199475065617;
    
    /// <summary>
    /// All lengths are given in feet, the internal unit of Revit.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="gridSize"></param>
    /// <param name="minX"></param>
    /// <param name="minY"></param>
    /// <param name="maxX"></param>
    /// <param name="maxY"></param>
    /// <param name="bottomOffset"></param>
    /// <param name="topOffset"></param>
    public GridClearHeightAnalysisContainer(Autodesk.Revit.DB.Document doc,double gridSize,
                                            double minX,double minY,double maxX,double maxY,
                                            double bottomOffset,double topOffset)
    {
      m_mainDoc = doc;
      // Both sides take the same value, so cells are square except where they are clipped at the
      // maximum edges.
      m_unitLength = gridSize;
      m_unitWidth = gridSize;
      m_minX = minX;
      m_minY = minY;
      m_maxX = maxX;
      m_maxY = maxY;
      m_bottomOffset = bottomOffset;
      m_topOffset = topOffset;
      m_gridAndGridValueMap=new Dictionary<Grid,GridValue>(new GridComparer());
      // The map has to exist before InitGridData fills it, which is why this call comes last.
      InitGridData();
    }
    /// <summary>
    /// use the bounding box to calculate the grid clearHeight in clipping box
    /// </summary>
    /// <param name="category"></param>
    /// <param name="boundingBox"></param>
    /// <param name="ignoreHeight"></param>
    public void UpdateGridClearHeightByAABB(Category category,BoundingBoxXYZ boundingBox,double ignoreHeight)
    {
      if (boundingBox != null)
      {
        XYZ minPt = boundingBox.Min;
        XYZ maxPt = boundingBox.Max;
        // A box lying wholly outside the analysed rectangle covers no cell and changes nothing.
        if (minPt.X > m_maxX || maxPt.X < m_minX || minPt.Y > m_maxY || maxPt.Y < m_minY)
        {
          return;
        }
        // Only the box's lowest Z is used; it acts as the underside of an obstruction above every
        // cell the box covers.
        double wallBottomMinZ = minPt.Z;

        double minWallX = Math.Max(minPt.X, m_minX);
        double maxWallX = Math.Min(maxPt.X, m_maxX);
        // The covered cells are found by floor division of the clipped offset from the minimum
        // corner. Example: with m_minX 0, a cell size of 1.64 ft and a box X range of 2.0 to 5.0,
        // this gives rows 1 to 3.
        int startRow = (int)Math.Floor((minWallX - m_minX) / m_unitLength);
        int endRow = (int)Math.Floor((maxWallX - m_minX) / m_unitLength);

        double minWallY = Math.Max(minPt.Y, m_minY);
        double maxWallY = Math.Min(maxPt.Y, m_maxY);
        int startColumn = (int)Math.Floor((minWallY - m_minY)/ m_unitWidth);
        int endColumn = (int)Math.Floor((maxWallY - m_minY)/ m_unitWidth);

        int gridRow, gridColumn;
        Grid checkGrid;

        double adaptedClearHeight;
        double checkGridBottomOffset;
        // Row indices follow X and column indices follow Y, matching the keys that InitGridData
        // creates.
        for (gridRow = startRow; gridRow <= endRow; gridRow++)
        {
          for (gridColumn = startColumn; gridColumn <= endColumn; gridColumn++)
          {
            checkGrid = new Grid(gridRow, gridColumn);
            // An index can equal the cell count when the box reaches the maximum edge exactly and
            // the width is a whole number of cells. Such an index has no key and is skipped.
            if (m_gridAndGridValueMap.ContainsKey(checkGrid))
            {
              GridValue checkGridValue = m_gridAndGridValueMap[checkGrid];
              adaptedClearHeight = wallBottomMinZ;
              checkGridBottomOffset = checkGridValue.m_bottomOffset;

              // A box whose bottom is below the cell floor, or within 0.001 ft above it, does not
              // limit the clear height.
              if (adaptedClearHeight - checkGridBottomOffset > 0.001)
              {
                // RevitCommon.IsIgnoredByLowerHeight can exclude the box for this category, given
                // ignoreHeight. In that case the cell keeps its current value.
                if (RevitCommon.IsIgnoredByLowerHeight(category,
                    wallBottomMinZ, checkGridBottomOffset, ignoreHeight))
                {
                 continue;
                }

                // The cell keeps the lowest obstruction seen so far. m_isInitialized records that
                // some box lowered this cell, which CreateGridSolids checks for cells outside the
                // room.
                if (checkGridValue.m_clearHeight > adaptedClearHeight)
                {
                  checkGridValue.m_clearHeight = adaptedClearHeight;
                  checkGridValue.m_isInitialized = true;
                  m_gridAndGridValueMap[checkGrid] = checkGridValue;
                }
              }
            }
          }
        }
        GC.KeepAlive(this);
      }
    }
    /// <summary>
    /// classify every grid against the room;
    /// when the first method fails, the corners of every grid are checked against the room
    /// </summary>
    /// <param name="room"></param>
    /// <param name="pointZ"></param>
    public void UpdateGridPosition(Autodesk.Revit.DB.Architecture.Room room,
                                   double pointZ)
    {
      try
      {
        // If this classification throws, every cell is instead classified by testing its four
        // corners with Room.IsPointInRoom.
        UpdateGridPosition_PointArray(room, pointZ);
      }
      catch (Exception)
      {
        UpdateGridPosition_Room(room, pointZ);
      }
    }

    #region private methods
    /// <summary>
    /// set all the grids in scope inner position
    /// </summary>
    public void SetAllGridsInnerPosition()
    {
      // This is the alternative to UpdateGridPosition. Afterwards every cell passes the position
      // checks in CreateGridSolids.
      foreach (var gridAndGridValue in m_gridAndGridValueMap)
      {
        gridAndGridValue.Value.m_gridPosition = GridPosition.InnerOfBoundary;
      }
      GC.KeepAlive(this);
    }
    /// <summary>
    /// create a 1 mm high solid for every classified grid,
    /// grouped by the color of the clear height range the grid falls into
    /// </summary>
    /// <param name="exteriorWallCurves"></param>
    /// <param name="colorRegionValues"></param>
    /// <param name="viewRangeBottom"></param>
    /// <param name="colorAndSolidsDic"></param>
    public void CreateGridSolids(List<Autodesk.Revit.DB.Curve> exteriorWallCurves,
                                 List<ColorRegionData> colorRegionValues,
                                 double viewRangeBottom,
                                 ref Dictionary<ColorWithTransparency,List<Solid>> colorAndSolidsDic)
    {
      // A dictionary with ColorWithTransparencyComparer is created only when the caller passes
      // null. A supplied dictionary keeps its own comparer, and new solids are added to its
      // existing entries.
      if (colorAndSolidsDic == null)
      {
        colorAndSolidsDic = new Dictionary<ColorWithTransparency, List<Solid>>(new ColorWithTransparencyComparer());
      }
      // Progress is reported once per 1000 cells, starting with the first cell.
      int totalTipLength=(int)((int)m_gridAndGridValueMap.Count/1000);
      ProgressManager.GetInstance().ProgressAddNewRange((int)totalTipLength,0.1);
      int tip = -1;
      ColorWithTransparency matchColor = null;
      // This is one millimetre expressed in feet, used as the extrusion height of every cell
      // solid.
      double convertUnitNumber = 0.0032808398950131233;
      List<Grid> cornerGrids = new List<Grid>();
      foreach (var originValue in m_gridAndGridValueMap)
      {
        tip = tip + 1;
        if (tip - (tip / 1000) * 1000 == 0)
        {
          ProgressManager.GetInstance().ProgressIncrementStable();
        }
        var gridValue = originValue.Value;
        // A position still equal to the enum's default value means the cell was never classified,
        // so it gets no solid.
        if (gridValue.m_gridPosition == default(GridPosition))
        {
          continue;
        }
        // A cell outside the room is drawn only if some bounding box lowered its clear height;
        // other outside cells are skipped.
        if (gridValue.m_gridPosition == GridPosition.OuterOfBoundary)
        {
          if (!gridValue.m_isInitialized)
          {
            continue;
          }
        }

        // The clear height above the cell floor is converted from feet to millimetres at 304.8 mm
        // per foot. Example: a clear height of 10 ft with bottom offset 0 gives 3048 mm.
        double currentGridClearHeight =
            (gridValue.m_clearHeight - gridValue.m_bottomOffset) * 304.8;
        matchColor =null;
        // The first color band whose range contains the height wins, so the order of
        // colorRegionValues settles overlapping bands. A height that falls in no band produces no
        // solid.
        foreach (var colorRegionValue in colorRegionValues)
        {
          if (colorRegionValue.isInRange(currentGridClearHeight))
          {
            matchColor = new ColorWithTransparency((uint)colorRegionValue.m_colorR, (uint)colorRegionValue.m_colorG, (uint)colorRegionValue.m_colorB, (uint)0);
            break;
          }
        }

        if (matchColor != null)
        {
          if (!colorAndSolidsDic.ContainsKey(matchColor))
          {
            colorAndSolidsDic.Add(matchColor, new List<Solid>());
          }

          var grid1 = originValue.Key;
          double xStep = m_unitLength;
          // The cell rectangle comes from its indices and is clipped at the maximum edges.
          // Example: with m_minX 0, a width of 10 ft and a cell size of 1.64 ft, the last row
          // (index 6) starts at 9.84 ft and its end is clipped from 11.48 ft to 10 ft.
          double startX = grid1.m_rowIndex * xStep + m_minX;
          double endX = startX + xStep;
          if (endX > m_maxX)
          {
            endX = m_maxX;
          }
          double yStep = m_unitWidth;
          double startY = grid1.m_columnIndex * yStep + m_minY;
          double endY = startY + yStep;
          if (endY > m_maxY)
          {
            endY = m_maxY;
          }
          try
          {
            CurveLoop gridProfile = GetProfileOfGrid(exteriorWallCurves,viewRangeBottom, grid1, gridValue,
                                                     startX, endX, startY, endY,
                                                     ref cornerGrids);
            // A null profile means a side of the clipped cell is not longer than the short curve
            // tolerance, so that sliver cell is left out.
            if (gridProfile == null)
            {
              continue;
            }

            List<CurveLoop> gridCurveLoop = new List<CurveLoop>();
            gridCurveLoop.Add(gridProfile);
            // The profile lies at viewRangeBottom and is extruded upward along Z by one
            // millimetre.
            Solid gridSolid = GeometryCreationUtilities.CreateExtrusionGeometry(gridCurveLoop, XYZ.BasisZ, convertUnitNumber);
            colorAndSolidsDic[matchColor].Add(gridSolid);
          }
          catch (System.Exception)
          {
            // If building or extruding the profile throws, the same rectangle is rebuilt directly
            // from its four corners, without the length check, and then extruded.
            double z = viewRangeBottom;
            var startPoint = new XYZ(startX, startY, z);
            var lxtest_endPoint = new XYZ(endX, startY, z);
            var cornerPoint = new XYZ(endX, endY, z);
            var sanitizedStartPoint02 = new XYZ(startX, endY, z);
            Autodesk.Revit.DB.Line l1 = Autodesk.Revit.DB.Line.CreateBound(startPoint, lxtest_endPoint);
            Autodesk.Revit.DB.Line l2 = Autodesk.Revit.DB.Line.CreateBound(lxtest_endPoint, cornerPoint);
            Autodesk.Revit.DB.Line l3 = Autodesk.Revit.DB.Line.CreateBound(cornerPoint, sanitizedStartPoint02);
            Autodesk.Revit.DB.Line l4 = Autodesk.Revit.DB.Line.CreateBound(sanitizedStartPoint02, startPoint);
            CurveLoop gridProfile01 = new CurveLoop();
            gridProfile01.Append(l1);
            gridProfile01.Append(l2);
            gridProfile01.Append(l3);
            gridProfile01.Append(l4);
            List<CurveLoop> gridCurveLoop = new List<CurveLoop>();
            gridCurveLoop.Add(gridProfile01);
            Solid gridSolid01 = GeometryCreationUtilities.CreateExtrusionGeometry(gridCurveLoop, XYZ.BasisZ, convertUnitNumber);
            colorAndSolidsDic[matchColor].Add(gridSolid01);
          }
        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// generate original grids in terms of geometry and value.
    /// every grid starts with the top offset as its clear height,
    /// we adjust the grid value when we traverse every the AABB in AABBlist.
    /// </summary>
    void InitGridData()
    {

      // This creates ceil(width / cell size) rows and ceil(depth / cell size) columns, so a
      // partial last row or column is kept. Example: 10 ft / 1.64 ft ≈ 6.1, which gives rows 0 to
      // 6.
      for (int i = 0; (i < (double)((double)(m_maxX - m_minX) / m_unitLength)); i++)
      {
        for (int j = 0; (j < (double)((double)(m_maxY - m_minY) / m_unitWidth)); j++)
        {
           // Every cell starts with the top offset as its clear height, and
           // UpdateGridClearHeightByAABB can only lower it.
           double gridClearHeightFt = m_topOffset;
          m_gridAndGridValueMap.Add(new Grid(i, j), new GridValue(gridClearHeightFt,m_bottomOffset,gridClearHeightFt));

        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// get the outerboundary of the scale given
    /// </summary>
    /// <param name="exteriorWallCurves"></param>
    /// <param name="viewRangeBottom"></param>
    /// <param name="grid"></param>
    /// <param name="gridValue"></param>
    /// <param name="startX"></param>
    /// <param name="endX"></param>
    /// <param name="startY"></param>
    /// <param name="endY"></param>
    /// <param name="cornerGrids"></param>
    /// <returns></returns>
    CurveLoop GetProfileOfGrid(List<Autodesk.Revit.DB.Curve> exteriorWallCurves,double viewRangeBottom,
                               Grid grid,GridValue gridValue,
                               double startX,double endX,double startY,double endY,
                               ref List<Grid> cornerGrids
                              )
    {
      List<Autodesk.Revit.DB.Curve> gridCurves = null;

      // The small margin added to Revit's short curve tolerance means sides no longer than the
      // tolerance plus 0.00001 ft count as too short.
      double ShortCurveTolerance = m_mainDoc.Application.ShortCurveTolerance + 0.00001;
      var startPoint = new XYZ(startX, startY, viewRangeBottom);
      var lxtest_endPoint = new XYZ(endX, startY, viewRangeBottom);
      var cornerPoint = new XYZ(endX, endY, viewRangeBottom);
      var sanitizedStartPoint02 = new XYZ(startX, endY, viewRangeBottom);
      // Only the bottom and right sides are measured, because the top and left sides of this
      // axis-aligned rectangle have the same lengths.
      if (startPoint.DistanceTo(lxtest_endPoint) > ShortCurveTolerance
              && lxtest_endPoint.DistanceTo(cornerPoint) > ShortCurveTolerance)
      {
        // The sides run counter-clockwise seen from above (bottom, right, top, left), each
        // starting where the previous one ends, so CurveLoop.Create receives a connected loop.
        Autodesk.Revit.DB.Line l1 = Autodesk.Revit.DB.Line.CreateBound(startPoint, lxtest_endPoint);
        Autodesk.Revit.DB.Line l2 = Autodesk.Revit.DB.Line.CreateBound(lxtest_endPoint, cornerPoint);
        Autodesk.Revit.DB.Line l3 = Autodesk.Revit.DB.Line.CreateBound(cornerPoint, sanitizedStartPoint02);
        Autodesk.Revit.DB.Line l4 = Autodesk.Revit.DB.Line.CreateBound(sanitizedStartPoint02, startPoint);
        gridCurves = new List<Autodesk.Revit.DB.Curve>();
        gridCurves.Add(l1);
        gridCurves.Add(l2);
        gridCurves.Add(l3);
        gridCurves.Add(l4);
        if (gridCurves.Count > 0)
        {
          CurveLoop curveLoopOfGrid = CurveLoop.Create(gridCurves);
          GC.KeepAlive(this);
          return curveLoopOfGrid;
        }
        else
        {
          return null;
        }
          
      }
      else
      {
        GC.KeepAlive(this);
        return null;
      }
      
    }
    
    /// <summary>
    /// get every new curves of grids which are divied by the original Grids Curves list and every outer wall curve in scale
    /// if there is totally no curve intersected with the outerWallCurves,return false 
    /// </summary>
    /// <param name="gridValue"></param>
    /// <param name="originalGridCurves"></param>
    /// <param name="wallCurve"></param>
    /// <param name="resultGridCurves"></param>
    /// <returns>true - the wall curve overlaps the grid curves</returns>
    bool GetIntersectedGridCurves(GridValue gridValue,
                                  List<Autodesk.Revit.DB.Curve> originalGridCurves, Autodesk.Revit.DB.Curve wallCurve,
                                  ref List<Autodesk.Revit.DB.Curve> resultGridCurves)
    {
      IntersectionResultArray intersectResultArray = null;
      List<int> result_i = new List<int>();
      List<double> result_d = new List<double>();
      List<XYZ> result_point = new List<XYZ>();
      bool isInValidResultCurves = false;
      int index = -1;

      // For each side the wall curve crosses exactly once, this records the crossing's parameter
      // on the wall curve, the side index and the point. Any overlap at all sets the return value
      // to true.
      foreach (var gridCurve in originalGridCurves)
      {
        index = index + 1;
        intersectResultArray = null;
        if (wallCurve.Intersect(gridCurve, out intersectResultArray) == SetComparisonResult.Overlap)
        {
          isInValidResultCurves = true;
          // A side crossed at several points is not recorded, but it still makes the return value
          // true.
          if (intersectResultArray != null && intersectResultArray.Size == 1)
          {
            foreach (IntersectionResult intersectionResult in intersectResultArray)
            {
              if (intersectionResult == null)
              {
                continue;
              }
              // A crossing through a corner is found on both adjacent sides with the same
              // parameter, and only the first of those sides keeps it.
              if (!result_d.Contains(intersectionResult.UVPoint.U))
              {
                result_d.Add(intersectionResult.UVPoint.U);
                result_i.Add(index);
                result_point.Add(intersectionResult.XYZPoint);
              }
            }
          }
        }
      }
      // Splitting is tried only when exactly two distinct crossings are found. sectionStart is
      // then the lower side index and sectionEnd the higher, since sides are scanned in order.
      if (result_d.Count == 2 && result_i.Count == 2 && result_point.Count == 2)
      {
        //get the flag matrix of grid point which is inner or outer
        double ShortCurveTolerance = m_mainDoc.Application.ShortCurveTolerance + 0.00001;
        // Corner k is the start point of side k, so side k joins corner k to corner (k + 1) mod 4.
        List<bool> gridInnerOrOuterFlags = new List<bool>();
        gridInnerOrOuterFlags.Add(gridValue.m_isLeftBottomPointInner);
        gridInnerOrOuterFlags.Add(gridValue.m_isRightBottomPointInner);
        gridInnerOrOuterFlags.Add(gridValue.m_isRightTopPointInner);
        gridInnerOrOuterFlags.Add(gridValue.m_isLeftTopPointInner);
        int count = originalGridCurves.Count;
        int sectionStart = result_i[0];
        int sectionEnd = result_i[1];
        if (resultGridCurves == null)
        {
          resultGridCurves = new List<Autodesk.Revit.DB.Curve>();
        }
        resultGridCurves.Clear();
        bool isM = false;
        // The first piece runs from the first crossing forward along the sides to the second
        // crossing. isM becomes true if any corner passed on the way is outside the room. Example:
        // crossings on sides 0 and 1 give crossing 0, the right-bottom corner, then crossing 1,
        // and only that corner is checked.
        for (int i = sectionStart; i <= sectionEnd; i++)
        {
          if (i == sectionStart)
          {
            XYZ resultPoint = result_point[0];
            XYZ gridPoint = originalGridCurves[sectionStart].GetEndPoint(1);
            if (resultPoint.DistanceTo(gridPoint) > ShortCurveTolerance)
            {
              resultGridCurves.Add(Autodesk.Revit.DB.Line.CreateBound(resultPoint, gridPoint));
            }
            if (!gridInnerOrOuterFlags[(sectionStart + 1) % count])
            {
              isM = true;
            }
          }
          else if (i == sectionEnd)
          {
            XYZ gridPoint = originalGridCurves[sectionEnd].GetEndPoint(0);
            XYZ resultPoint = result_point[1];
            if (gridPoint.DistanceTo(resultPoint) > ShortCurveTolerance)
            {
              resultGridCurves.Add(Autodesk.Revit.DB.Line.CreateBound(gridPoint, resultPoint));
            }
            if (!gridInnerOrOuterFlags[sectionEnd % count])
            {
              isM = true;
            }
          }
          else
          {
            resultGridCurves.Add(originalGridCurves[i]);
            isM = ((gridInnerOrOuterFlags[i % count] ? isM : true)
                   || (gridInnerOrOuterFlags[(i + 1) % count] ? isM : true));
          }
        }
        // A segment of the wall curve between the two crossings closes the piece. It is reversed
        // when needed so that it runs from the second crossing back to the first.
        Autodesk.Revit.DB.Curve wallCurveClone = wallCurve.Clone();
        double wallCurveClonePar1 = result_d[0];
        double wallCurveClonePar2 = result_d[1];
        bool isWallCurveClonePar1IsEnd = true;
        if (wallCurveClonePar1 > wallCurveClonePar2)
        {
          wallCurveClonePar1 = result_d[1];
          wallCurveClonePar2 = result_d[0];
          isWallCurveClonePar1IsEnd = false;
        }
        // When the two crossing parameters differ by no more than the tolerance, no closing
        // segment is used and the piece is discarded. If all its corners are inside, adjacent
        // crossing sides make the result false; otherwise the whole square is returned.
        if (Math.Abs(wallCurveClonePar2 - wallCurveClonePar1) <= ShortCurveTolerance)
        {
          resultGridCurves.Clear();
          if (!isM)
          {
            if (sectionEnd - sectionStart == 1)
            {
              isInValidResultCurves = false;
            }
            else
            {
              resultGridCurves.AddRange(originalGridCurves);
            }
          }
        }
        else
        {
          // MakeBound trims the clone to the part of the wall curve between the two crossing
          // parameters, taking the smaller parameter first.
          wallCurveClone.MakeBound(wallCurveClonePar1, wallCurveClonePar2);
          if (isWallCurveClonePar1IsEnd)
          {
            wallCurveClone = wallCurveClone.CreateReversed();
          }
          resultGridCurves.Add(wallCurveClone);
        }
        // A piece whose passed corners are all inside the room is the result; otherwise the
        // opposite piece is built instead.
        if (!isM)
        {
          GC.KeepAlive(this);
          return isInValidResultCurves;
        }

        resultGridCurves.Clear();
        bool isM02 = false;
        // The second piece runs from the second crossing around the remaining corners, indexing
        // sides mod 4, back to the first crossing. Example: crossings on sides 0 and 1 give
        // crossing 1, right-top, left-top, left-bottom, crossing 0, which is a pentagon.
        for (int i = sectionEnd; i <= sectionStart + count; i++)
        {
          if (i == sectionEnd)
          {
            XYZ resultPoint = result_point[1];
            XYZ gridPoint = originalGridCurves[sectionEnd].GetEndPoint(1);
            if (resultPoint.DistanceTo(gridPoint) > ShortCurveTolerance)
            {
              resultGridCurves.Add(Autodesk.Revit.DB.Line.CreateBound(resultPoint, gridPoint));
            }
            if (!gridInnerOrOuterFlags[(sectionEnd + 1) % count])
            {
              isM02 = true;
            }
          }
          else if (i == sectionStart + count)
          {
            XYZ gridPoint = originalGridCurves[sectionStart].GetEndPoint(0);
            XYZ resultPoint = result_point[0];
            if (gridPoint.DistanceTo(resultPoint) > ShortCurveTolerance)
            {
              resultGridCurves.Add(Autodesk.Revit.DB.Line.CreateBound(gridPoint, resultPoint));
            }
            if (!gridInnerOrOuterFlags[sectionStart % count])
            {
              isM02 = true;
            }
          }
          else
          {
            int gridCurvesIndex = i % count;
            resultGridCurves.Add(originalGridCurves[gridCurvesIndex]);
            isM02 = ((gridInnerOrOuterFlags[gridCurvesIndex] ? isM02 : true)
                     || (gridInnerOrOuterFlags[(i + 1) % count] ? isM02 : true));
          }
        }
        Autodesk.Revit.DB.Curve wallCurveClone02 = wallCurve.Clone();

        double wallCurveClonePar1_2 = result_d[0];
        double wallCurveClonePar2_2 = result_d[1];
        // The closing wall segment here runs from the first crossing to the second, the opposite
        // direction to the first piece.
        bool isWallCurveClonePar1IsEnd02 = false;
        if (wallCurveClonePar1_2 > wallCurveClonePar2_2)
        {
          wallCurveClonePar1_2 = result_d[1];
          wallCurveClonePar2_2 = result_d[0];
          isWallCurveClonePar1IsEnd02 = true;
        }
        if (Math.Abs(wallCurveClonePar2_2 - wallCurveClonePar1_2) <= ShortCurveTolerance)
        {
          resultGridCurves.Clear();
          if (!isM02)
          {
            if (sectionStart - sectionEnd + count == 1)
            {
              isInValidResultCurves = false;
            }
            else
            {
              resultGridCurves.AddRange(originalGridCurves);
            }
          }
        }
        else
        {
          wallCurveClone02.MakeBound(wallCurveClonePar1_2, wallCurveClonePar2_2);
          if (isWallCurveClonePar1IsEnd02)
          {
            wallCurveClone02 = wallCurveClone02.CreateReversed();
          }
          resultGridCurves.Add(wallCurveClone02);
        }
        // When this piece also has an outside corner, its curves are still left in
        // resultGridCurves and the same return value is given.
        if (!isM02)
        {
          GC.KeepAlive(this);
          return isInValidResultCurves;
        }
      }
      return isInValidResultCurves;
    }
    
    /// <summary>
    /// get GridPosition of every grid scanned 
    /// ,grids are classified into three catagories.1.grids outside of boundary of room; 2.grids inner of boundary of room; 3.intersection grids of boundary of room; 
    /// the grid is effective only if the grid is inner of boundary of room or intersected by boundary of room
    /// </summary>
    /// <param name="room"></param>
    /// <param name="pointZ"></param>
    void UpdateGridPosition_Room(Autodesk.Revit.DB.Architecture.Room room, double pointZ)
    {
      int totalTipLength = (int)((int)m_gridAndGridValueMap.Count / 1000);
      ProgressManager.GetInstance().ProgressAddNewRange((int)totalTipLength,0.1);
      int tip = -1;
      foreach (var gridAndGridValue in m_gridAndGridValueMap)
      {
        tip = tip + 1;
        if (tip - (tip / 1000) * 1000 == 0)
        {
          ProgressManager.GetInstance().ProgressIncrementStable();
        }
        var grid = gridAndGridValue.Key;
        double xStep = m_unitLength;
        // The corners come from the same clipped cell rectangle that CreateGridSolids uses, tested
        // at height pointZ.
        double xStart = grid.m_rowIndex * xStep + m_minX;
        double xEnd = xStart + xStep;
        double xLimitedMax = m_maxX;
        if (xEnd > xLimitedMax)
        {
          xEnd = xLimitedMax;
        }
        double yStep = m_unitWidth;
        double yStart = grid.m_columnIndex * yStep + m_minY;
        double yEnd = yStart + yStep;
        double yLimitedMax = m_maxY;
        if (yEnd > yLimitedMax)
        {
          yEnd = yLimitedMax;
        }
        var realStartPoint = new XYZ(xStart, yStart, pointZ);
        var realEndPoint = new XYZ(xEnd, yStart, pointZ);
        var resultAEndPoint = new XYZ(xEnd, yEnd, pointZ);
        var resultBEndPoint = new XYZ(xStart, yEnd, pointZ);
        bool isStartPointZInRoom = room.IsPointInRoom(realStartPoint);
        bool isEndPoint1ZInRoom = room.IsPointInRoom(realEndPoint);
        bool isEndPoint2ZInRoom = room.IsPointInRoom(resultAEndPoint);
        bool isEndPoint3ZInRoom = room.IsPointInRoom(resultBEndPoint);
        // All corners inside the room gives InnerOfBoundary, all outside gives OuterOfBoundary;
        // a corner flag below is true when that corner is inside.
        if (!isStartPointZInRoom && !isEndPoint1ZInRoom
          && !isEndPoint2ZInRoom && !isEndPoint3ZInRoom)
        {
          gridAndGridValue.Value.m_gridPosition = GridPosition.OuterOfBoundary;
        }
        else if (isStartPointZInRoom && isEndPoint1ZInRoom
          && isEndPoint2ZInRoom && isEndPoint3ZInRoom)
        {
          gridAndGridValue.Value.m_gridPosition = GridPosition.InnerOfBoundary;
        }
        else
        {
          gridAndGridValue.Value.m_gridPosition = GridPosition.IntersectionWithBoundary;
        }
        // The per-corner flags are kept for GetIntersectedGridCurves, whose side order starts at
        // the left-bottom corner and runs counter-clockwise.
        gridAndGridValue.Value.m_isLeftBottomPointInner = isStartPointZInRoom;
        gridAndGridValue.Value.m_isRightBottomPointInner = isEndPoint1ZInRoom;
        gridAndGridValue.Value.m_isRightTopPointInner = isEndPoint2ZInRoom;
        gridAndGridValue.Value.m_isLeftTopPointInner = isEndPoint3ZInRoom;
      }
      GC.KeepAlive(this);
    }
    #endregion

    #region IDisposable Support
    protected virtual void Dispose(bool isDisposing)
    {
    }



    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
      // The finalizer call is suppressed because the cleanup path Dispose(true) has already run.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion
  }
}
