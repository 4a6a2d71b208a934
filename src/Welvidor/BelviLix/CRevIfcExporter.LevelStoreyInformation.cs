using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevIfcExporter
    {
        /// <summary>
        /// Fills the storey of a level: its id is the level's UniqueId (the platform guid the
        /// storey mappings match). False for an element without a level.
        /// </summary>
        private unsafe bool getLevelStoreyInformation(Level lvl, CStoreyInformation* storey)
        {
            if (lvl == null)
                return false;
            storey->m_storeyId.assign(lvl.UniqueId);
            return true;
        }
    }
}
