namespace Welvidor.BelviLix
{
    public partial class CRevOtherDeviceConnImp
    {
        /// <summary>
        /// The class holds nothing of its own to release; the base releases the window and view model.
        /// </summary>
        private void dispose()
        {
        }
    }
}
