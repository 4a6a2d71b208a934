namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// A parameter that depends on the installation and reference method: its default value and,
    /// for stepped values, its minimum and maximum.
    /// </summary>
    public class EcodialInstallationCodeParam
    {
        public string Name { get; set; }

        public string DefaultValue { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }
    }
}
