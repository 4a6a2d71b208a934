namespace RenriRix.Enums
{
    /// <summary>
    /// How a handled error reaches the user.
    /// </summary>
    public enum MessageViewMethod
    {
        Default,
        ForceDialog
    }
}
