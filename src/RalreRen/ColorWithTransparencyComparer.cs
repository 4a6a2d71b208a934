using System.Collections.Generic;

namespace RalreRen
{
  /// <summary>
  /// Colours are equal when all four parts are, so solids of one colour share a key.
  /// </summary>
  public class ColorWithTransparencyComparer : IEqualityComparer<ColorWithTransparency>
  {
    public bool Equals(ColorWithTransparency x, ColorWithTransparency y)
    {
      return x.m_red == y.m_red && x.m_green == y.m_green && x.m_blue == y.m_blue && x.m_transparency == y.m_transparency;
    }

    public int GetHashCode(ColorWithTransparency color)
    {
      return (int)(color.m_red << 24 ^ color.m_green << 16 ^ color.m_blue << 8 ^ color.m_transparency);
    }
  }
}
