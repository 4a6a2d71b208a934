namespace Welvidor.BelviLix.ParameterMapperUI
{
    /// <summary>How the mapping editor was opened: on a new empty item, on a copy of the current item, or on the current item.</summary>
    public enum MapItemEditMode
    {
        New,
        NewCopy,
        Edit
    }
}
