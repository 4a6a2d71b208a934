namespace SelvaLin
{
    /// <summary>
    /// Why an Escape reached a running pick: pressed by the user, or sent by code to stop or undo.
    /// </summary>
    public enum ESCPurpose
    {
        Manual,
        Stop,
        Undo,
    }
}
