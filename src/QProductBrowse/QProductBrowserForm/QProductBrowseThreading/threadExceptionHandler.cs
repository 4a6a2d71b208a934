/*
 * Declares the handler signature that receives one CUnhandledThreadException and returns nothing.
 */
namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
    internal delegate void threadExceptionHandler(CUnhandledThreadException ex);
}
