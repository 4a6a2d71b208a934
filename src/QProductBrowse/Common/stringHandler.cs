/*
 * Callback receiving a message text, like thread-manager error or status.
 */
namespace QProductBrowse.Common
{
    internal delegate void stringHandler(string text);
}
