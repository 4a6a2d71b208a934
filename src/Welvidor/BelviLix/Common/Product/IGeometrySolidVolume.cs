namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>
    /// Solid Volume of an element. Allows sharing of code independent of element-specific interface.
    /// </summary>
    public interface IGeometrySolidVolume
    {
        /// <summary>
        /// Calculates solid volume of an element.
        /// </summary>
        /// <returns>The total volume CM/M</returns>
        long TotalSolidVolumeCMM();
    }
}
