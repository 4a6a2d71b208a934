namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Specifies angular alteration mode.
    /// </summary>
    public enum AngleMode
    {
        /// <summary>Changes start angle value freely.</summary>
        Absolute = 0,

        /// <summary>Changes start angle value in uniform steps.</summary>
        Stepping = 1
    }
}
