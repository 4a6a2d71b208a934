using System.Windows.Forms;
using QProductBrowse.Common;

namespace QProductBrowse.Interfaces
{
    /// <summary>The product browser dialog as its opener sees it.</summary>
    internal interface IBrowserDialog
    {
        /// <summary>Raised each time the user's choices are written into the settings.</summary>
        event MethodInvoker settingsUpdated;

        bool showDialog(CBrowseSettings settings);
    }
}
