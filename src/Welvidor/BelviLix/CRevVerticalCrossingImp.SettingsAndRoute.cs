namespace Welvidor.BelviLix
{
    public partial class CRevVerticalCrossingImp
    {
        /// <summary>
        /// The crossing settings come from the dialog; the engine goes on unless it was closed or
        /// cancelled.
        /// </summary>
        public override unsafe bool askSettings(CRouteSettings* settings)
        {
            return !m_closeRequested && !cancelOperation;
        }

        public override unsafe bool drawRoute(CRouteArray* route, bool* confChanged)
        {
            return routeRoundResult(confChanged);
        }
    }
}
