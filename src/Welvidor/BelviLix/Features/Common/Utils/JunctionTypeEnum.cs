namespace Welvidor.BelviLix.Features.Common.Utils
{
    /// <summary>
    /// How a branch joins its main segment in the connection dialogs.
    /// </summary>
    public enum JunctionTypeEnum
    {
        tap,
        tee
    }
}
