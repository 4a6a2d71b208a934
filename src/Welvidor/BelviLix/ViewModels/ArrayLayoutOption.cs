namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Layout (and alignment point) of an instance array.</summary>
    public enum ArrayLayoutOption
    {
        Undefined,
    }
}
