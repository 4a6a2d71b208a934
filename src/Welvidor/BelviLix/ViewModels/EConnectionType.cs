namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Connection type chosen in the radiator and water point connection dialogs (the view
    /// model's connectionType); the radiator connection reads 1 as direct.
    /// </summary>
    public enum EConnectionType
    {
        SINGLE = 0,
        DIRECT = 1,
        DANISH = 2
    }
}
