/*
 * Keeps one process-wide Window reference in a static property, so every instance and every caller
 * sees the same value.
 */
using System.Windows;

namespace BelviLix.Plugins.Features1.UI
{
    public class LinkInstanceStaticData
    {
        #region MainWindow
        public static Window MainWindow { get; set; }
        #endregion MainWindow

        public LinkInstanceStaticData() { }
    }
}
