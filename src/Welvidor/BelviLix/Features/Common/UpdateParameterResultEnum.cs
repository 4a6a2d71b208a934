namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// What became of one element in a parameter update.
    /// </summary>
    public enum UpdateParameterResultEnum
    {
        Updated,
        NoAccess
    }
}
