namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// Identifies a group of Ecodial parameters; the callers pass it on as its number.
    /// </summary>
    public enum EcodialParameterGroupId
    {
    }
}
