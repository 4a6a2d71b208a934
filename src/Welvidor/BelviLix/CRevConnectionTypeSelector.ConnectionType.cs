namespace Welvidor.BelviLix
{
    public partial class CRevConnectionTypeSelector
    {
        // Selection modes of the selector; the values are the toolbar button ids.
        public enum ConnectionType
        {
            ConnectionPoint = 1,
            ConnectionLine = 2,
            ConnectionArea = 3,
        }
    }
}
