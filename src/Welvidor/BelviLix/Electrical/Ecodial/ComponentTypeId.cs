namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// Kind of network component an Ecodial parameter belongs to.
    /// </summary>
    public enum ComponentTypeId
    {
        Cable
    }
}
