using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Enumerates and executes different Bill of Materials tasks
    /// 
    /// Singleton pattern
    /// </summary>
    public class CRevBillOfMaterialsBatchExport
    {
        // Enforce singleton
        protected CRevBillOfMaterialsBatchExport()
        {
            // No document is bound until a task sets one.
            m_rdocument = null;
        }

        /// <summary>
        /// Singleton
        /// </summary>
        private static CRevBillOfMaterialsBatchExport sm_instance;

        private CRevDocument m_rdocument;

        /// <summary>
        /// Returns an instance of this singleton class. Implemented with the lazy initialization method
        /// </summary>

        public static CRevBillOfMaterialsBatchExport instance
        {
            get
            {
                if (sm_instance == null)
                {
                    sm_instance = new CRevBillOfMaterialsBatchExport();
                }
                return sm_instance;
            }
        }
    }
}
