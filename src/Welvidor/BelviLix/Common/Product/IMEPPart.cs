namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>
    /// Generic access to part data.
    /// </summary>
    public interface IMEPPart
    {
        /// <summary>
        /// Gets data of a part wrapped in a convenient class.
        /// </summary>
        MEPPart PartData { get; }
    }
}
