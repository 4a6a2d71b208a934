namespace RenriRix.Interfaces
{
    /// <summary>
    /// Gives the download token that the product data query string carries.
    /// </summary>
    public interface ITokenProvider
    {
        string GetToken();
    }
}
