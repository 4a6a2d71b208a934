namespace Welvidor.BelviLix
{
    /// <summary>
    /// The operators of CRevParameterLogicFilterRule, the first item of each of its conditions;
    /// 0 (no operator) filters on equality.
    /// </summary>
    public enum CRevRuleFilterOperators : long
    {
        Equal = 0,
        NotEqual = 1,
        Contains = 2,
        NotContain = 3,
        BeginsWith = 4,
        NotBeginWith = 5,
        EndsWith = 6,
        NotEndWith = 7,
        HasValue = 8,
        HasNoValue = 9,
    }
}
