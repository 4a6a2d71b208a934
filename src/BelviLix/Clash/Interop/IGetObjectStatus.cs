namespace BelviLix.Clash.Interop
{
    /// <summary>
    /// Object status getter the add-in hands to the clash detection through StaticDatas.
    /// </summary>
    public interface IGetObjectStatus
    {
    }
}
