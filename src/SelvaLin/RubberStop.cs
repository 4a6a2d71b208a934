namespace SelvaLin
{
    /// <summary>
    /// Called once when a rubber-band pick ends.
    /// </summary>
    public delegate void RubberStop();
}
