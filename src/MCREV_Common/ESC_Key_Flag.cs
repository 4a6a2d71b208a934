namespace MCREV_Common
{
    /// <summary>
    /// Why an Escape was posted to Revit during a pick: typed by the user, sent to re-enter the
    /// pick, or sent to end it.
    /// </summary>
    public enum ESC_Key_Flag
    {
        Manual,
        Continue,
        Stop
    }
}
