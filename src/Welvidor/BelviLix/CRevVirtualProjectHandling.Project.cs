namespace Welvidor.BelviLix
{
    public partial class CRevVirtualProjectHandling
    {
        /// <summary>
        /// The engine project that holds the document's data for the calculations, created on
        /// first use and freed with this object.
        /// </summary>
        public unsafe global::CMrvProject* project
        {
            get
            {
                if (m_virtualPrj == null)
                {
                    m_virtualPrj = global::MrvNative.createProject();
                }
                return m_virtualPrj;
            }
        }
    }
}
