namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningItem
    {
        /// <summary>
        /// An item with a number and code only, such as the "All" entry of a warning filter.
        /// </summary>
        public CRevWarningItem(int warningNmbr, string code) : this(warningNmbr, code, string.Empty, string.Empty, string.Empty, false)
        {
        }
    }
}
