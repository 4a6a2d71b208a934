namespace Welvidor.BelviLix
{
    /// <summary>Licence kinds a tool runs under (CRevInstallFitting records NORMAL).</summary>
    public partial class CRevPermissions
    {
        public enum LicenceType
        {
            NORMAL,
        }
    }
}
