namespace Welvidor.BelviLix
{
    /// <summary>
    /// Horizontal alignment of legend table texts.
    /// </summary>
    public enum TextAlignFlags
    {
        TEF_ALIGN_LEFT,
        TEF_ALIGN_CENTER,
        TEF_ALIGN_RIGHT
    }
}
