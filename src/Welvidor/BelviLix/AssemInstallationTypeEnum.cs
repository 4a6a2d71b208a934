namespace Welvidor.BelviLix
{
    /// <summary>
    /// How a schematic assembly is installed.
    /// </summary>
    public enum AssemInstallationTypeEnum
    {
        AssemSymbol,
        AssemMCLine,
        AssemOther
    }
}
