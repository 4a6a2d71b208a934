using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// This class contains helper functions for converting 
  /// QPD size objects into DimensionData objects.
  /// </summary>
  public class CRevSizeUtils
  {
    /// <summary>
    /// Create DimensionData object based on a QPD DuctSize. 
    /// If DuctSize is rectangular then also height is used.
    /// </summary>
    public static unsafe DimensionData fromDuctSize(CQpdDuctSize* size)
    {
      DimensionData returnValue;
      // Circular ducts use only width as the diameter; rectangular ones pass width and height.
      if (size[0].get_dimensionIsCircular())
      {
        returnValue = new DimensionData((double) size[0].get_dimensionWidth());
      }
      else
      {
        returnValue = new DimensionData((double) size[0].get_dimensionWidth(), (double) size[0].get_dimensionHeight());
      }
      return returnValue;
    }

    /// <summary>
    /// Create DimensionData object based on a QPD PipeSize. 
    /// </summary>
    public static unsafe DimensionData fromPipeSize(CQpdPipeSize* size)
    {
      DimensionData returnValue;
      // Pipes are sized by nominal diameter only.
      returnValue = new DimensionData((double) size[0].get_dimensionNominal());
      return returnValue;
    }
  }
}
