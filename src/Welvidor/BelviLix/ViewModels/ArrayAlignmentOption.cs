namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Alignment of the instances of an array.</summary>
    public enum ArrayAlignmentOption
    {
        Undefined,
    }
}
