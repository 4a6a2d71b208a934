namespace RalreRen
{
  /// <summary>
  /// A colour and the transparency its solids are shown with.
  /// </summary>
  public class ColorWithTransparency
  {
    public uint m_red;
    public uint m_green;
    public uint m_blue;
    public uint m_transparency;

    public ColorWithTransparency(uint red, uint green, uint blue, uint transparency)
    {
      m_red = red;
      m_green = green;
      m_blue = blue;
      m_transparency = transparency;
    }
  }
}
