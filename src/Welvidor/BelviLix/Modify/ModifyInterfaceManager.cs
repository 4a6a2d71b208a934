/*
 * Holds one process-wide instance that carries the segment-connect and vertical-offset helpers.
 * Code that assigns them, such as PluginInit.Init, and code that reads them share the same
 * objects. Both stay null until they are assigned.
 */
namespace Welvidor.BelviLix.Modify
{
    public class ModifyInterfaceManager
    {


        public SegmentConnectInterfaceUtils SegmentConnect
        {
            get
            {
                return tp;
            }

            set
            {
                tp = value;
            }
        }
        public OffsetInterfaceUtils VerticalOffset
        {
            get
            {
                return tq;
            }

            set
            {
                tq = value;
            }
        }
        /// <summary>
        /// The private constructor forces all access through GetInstance.
        /// </summary>
        private ModifyInterfaceManager()
        {
        }
        public static ModifyInterfaceManager GetInstance()
        {
            // Created lazily on the first call. Every later call returns the same object.
            if (m_instance == null)
            {
                m_instance = new ModifyInterfaceManager();
            }
            return m_instance;
        }
        private SegmentConnectInterfaceUtils tp;
        private OffsetInterfaceUtils tq;
        private static ModifyInterfaceManager m_instance;
    }
}
