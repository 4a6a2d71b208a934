namespace Welvidor.BelviLix
{
    public partial class CRevFloorHeatManifold
    {
        // Holds no managed resources of its own (as CRevDetailedElement).
        private void releaseManagedResources()
        {
        }
    }
}
