using System.Drawing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevImageMngr
    {
        /// <summary>
        /// The manager shared by product families for their symbol images.
        /// </summary>
        public static CRevImageMngr commonManager
        {
            get
            {
                if (m_commonInstance == null)
                {
                    m_commonInstance = new CRevImageMngr();
                }
                return m_commonInstance;
            }
        }

        /// <summary>
        /// Preview of a product, drawn once from its Revit type (60 x 60) and kept under the
        /// product id; null when no type is given to draw it from.
        /// </summary>
        protected unsafe Image loadPreviewImage(CMrvProject* prj, CQpd.partClassId pcId, string productId, string rfaFilePath, bool isMCProduct, FamilySymbol previewImageSymbol)
        {
            string key = string.IsNullOrEmpty(productId) ? previewImageSymbol?.UniqueId : (int)pcId + ":" + productId;
            Image img = null;
            if (key != null && m_previewImages.TryGetValue(key, out img))
            {
                return img;
            }
            img = previewImageSymbol?.GetPreviewImage(new Size(60, 60));
            if (key != null && img != null)
            {
                m_previewImages.Add(key, img);
            }
            return img;
        }
    }
}
