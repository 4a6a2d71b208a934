/*
 * Callback that receives the product nodes a worker-thread fetch returns.
 */
namespace QProductBrowse.Common
{
    internal delegate void psItemsHandler(CProductSearchItem[] items);
}
