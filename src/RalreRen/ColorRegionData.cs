namespace RalreRen
{
  /// <summary>
  /// A clear-height range in millimetres, from m_minValue up to but not including m_maxValue, and
  /// the colour its cells are drawn in.
  /// </summary>
  public class ColorRegionData
  {
    public double m_minValue;
    public double m_maxValue;
    public int m_colorR;
    public int m_colorG;
    public int m_colorB;

    public bool isInRange(double value)
    {
      return value >= m_minValue && value < m_maxValue;
    }
  }
}
