namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// A source of products (dataset or project) with its active product (CRevProductSource).
    /// </summary>
    public partial interface IRevProductSource
    {
        string name { get; }
        IRevProductFamily activeProduct { get; set; }
    }
}
