namespace Welvidor.BelviLix.Install
{
    /// <summary>
    /// A suggested array layout: the products along each side.
    /// </summary>
    public class ArrayLayoutData
    {
        public int countX { get; set; }
        public int countY { get; set; }
    }
}
