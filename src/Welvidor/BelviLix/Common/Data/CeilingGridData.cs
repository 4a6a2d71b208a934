namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// The ceiling grid a space installation places its terminals on.
    /// </summary>
    public class CeilingGridData
    {
    }
}
