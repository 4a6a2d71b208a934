namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// Outcome of the last operation on an Ecodial parameter.
    /// </summary>
    public enum ParameterOperationStatus
    {
        Success,
        OwnerReadOnly
    }
}
