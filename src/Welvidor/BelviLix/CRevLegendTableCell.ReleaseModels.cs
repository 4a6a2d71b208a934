/*
 * Frees what a legend cell holds from the engine, plus its image: each member that is not null is
 * destroyed through the engine module or disposed, then set to null.
 */
namespace Welvidor.BelviLix
{
    public unsafe partial class CRevLegendTableCell
    {
        /// <summary>
        /// Frees the cell's engine models and its image.
        /// </summary>
        private void releaseModels()
        {
            if (m_gmModel != null)
            {
                global::Module1.DestroyGmModel(m_gmModel);
                // Clearing the field after destroying it means a second call skips this model
                // rather than destroying it twice.
                m_gmModel = null;
            }
            if (m_gmModelOriginal != null)
            {
                global::Module1.DestroyGmModel(m_gmModelOriginal);
                m_gmModelOriginal = null;
            }
            if (m_qmodel != null)
            {
                global::Module1.DestroyQ3dGeometry(m_qmodel);
                m_qmodel = null;
            }
            if (m_cellImage != null)
            {
                m_cellImage.Dispose();
                m_cellImage = null;
            }
        }
    }
}
