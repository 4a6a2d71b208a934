namespace Welvidor.BelviLix;

public partial class CRevProductSearch
{
    /// <summary>
    /// Lets go of the engine's search and the products it found, and of the source.
    /// </summary>
    private unsafe void releaseResources()
    {
        m_productSearch = null;
        m_productArray = null;
        m_productSource = null;
    }
}
