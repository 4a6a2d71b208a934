using System.Drawing;

namespace Welvidor.BelviLix
{
  public partial class CRevFRProjectProductItem
  {
    private Image m_previewImage;

    /// <summary>
    /// The preview of the item's type, fetched once at 60 by 60 pixels like the family items'.
    /// </summary>
    public Image previewImage()
    {
      if (m_previewImage == null && type != null)
      {
        m_previewImage = type.GetPreviewImage(new Size(60, 60));
      }
      return m_previewImage;
    }
  }
}
