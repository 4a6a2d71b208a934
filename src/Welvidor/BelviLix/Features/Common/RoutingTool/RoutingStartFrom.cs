namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>Where a routed path starts: a free point, or a connector of an element.</summary>
    public enum RoutingStartFrom
    {
        BlankPoint,
        Connector
    }
}
