using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>The connection point number stored for this connector of its family, 0 when none.</summary>
        public int connectionPointId => CRevConnectionPointIdManager.instance().connectionPointId(this);

        /// <summary>The engine's system type code of the system this connector is on, 0 when it is on none.</summary>
        public int systemTypeQpd(bool getValuesForCalculation)
        {
            MEPSystem system = connector?.MEPSystem;
            return system == null ? 0 : CRevSystemManager.instance().systemTypeQpd(system, getValuesForCalculation);
        }
    }
}
