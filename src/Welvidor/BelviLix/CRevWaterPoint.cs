namespace Welvidor.BelviLix
{
    /// <summary>
    /// Product of a plumbing fixture that takes domestic water (a water point of the water
    /// calculation).
    /// </summary>
    public class CRevWaterPoint : CRevProduct
    {
    }
}
