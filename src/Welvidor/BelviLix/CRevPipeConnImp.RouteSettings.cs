namespace Welvidor.BelviLix
{
    public abstract partial class CRevPipeConnImp
    {
        /// <summary>
        /// Fills the route settings from the connection window. The settings keep the engine's
        /// defaults here; each kind of device connection overrides this with the window's choices.
        /// </summary>
        protected virtual unsafe void getRouteSettings(CRouteSettings* settings)
        {
        }
    }
}
