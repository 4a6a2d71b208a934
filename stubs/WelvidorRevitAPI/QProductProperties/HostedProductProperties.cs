// Replaces the maker's product-properties library (QProductProperties): the host of the product properties view; the add-in only creates one.
namespace QProductProperties
{
    public partial class HostedProductProperties
    {
    }
}
