namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Cable tray filling settings: the tray's usable size in millimetres, its shape and the
    /// drawing scale.
    /// </summary>
    public class CableTrayFillingConfigItem
    {
        public double EffectiveWidth { get; set; }

        public double EffectiveHeight { get; set; }

        public int Shape { get; set; }

        public double ScaleFactor { get; set; }
    }
}
