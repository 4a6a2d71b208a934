namespace Welvidor.BelviLix
{
    /// <summary>
    /// Messages from the curve drawing dialog to the drawing tool.
    /// </summary>
    public enum CurveDialogAction
    {
        RedrawHorAlignmentAnnotation,
        ToggleHavaPictureHidden
    }
}
