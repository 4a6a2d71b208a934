namespace Welvidor.BelviLix.Install
{
    /// <summary>
    /// A request for an array layout suggestion: the number of products along each side of the
    /// area to fill.
    /// </summary>
    public class RequestArrayLayoutData
    {
        public int countX { get; set; }
        public int countY { get; set; }
    }
}
