namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What a changed value in the sheet set manager is: a text or yes/no parameter, a sheet name
    /// or a sheet number.
    /// </summary>
    public enum MessageValueType
    {
        stringParameter,
        booleanParameter,
        sheetName,
        sheetNumber
    }
}
