namespace Welvidor.BelviLix
{
    /// <summary>
    /// Where a parameter configuration item takes its value from.
    /// </summary>
    public enum CRevConfigItemType
    {
        Const,
        Formula,
        InstanceParam,
        TypeParam,
        HostInstanceParam,
        HostTypeParam,
        SystemInstanceParam,
        SystemTypeParam
    }
}
