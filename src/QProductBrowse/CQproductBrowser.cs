using System.Collections.Specialized;
using System.Net;
using System.Threading;
using CQpd;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm;

namespace QProductBrowse
{
    /// <summary>
    /// Opens the product browser with the given settings and returns the product the user accepted.
    /// The settings are kept up to date while the dialog runs, and so is the primary part class.
    /// </summary>
    public class CQproductBrowser
    {
        internal static CProductItemFactory prItemFactory { get; } = new CProductItemFactory();

        /// <summary>The first of the settings' part classes.</summary>
        internal static partClassId primaryPcId { get; private set; }

        /// <summary>The accepted family or size, or null when the user cancels or nothing is accepted.</summary>
        public static CProductSearchItem selectProduct(CBrowseSettings settings)
        {
            s_settings = settings;
            CProductSearchManager.instance.selectionBuffer = null;
            settingsUpdated();

            IBrowserDialog dialog = new CFormDirector();
            dialog.settingsUpdated += settingsUpdated;
            return dialog.showDialog(settings) ? CProductSearchManager.instance.selectionBuffer : null;
        }

        /// <summary>Tells the cloud folder's telemetry which product was accepted, in which language; failures are only logged.</summary>
        internal static void sendTelemetry(CProductSearchItem item, string lngCode)
        {
            var values = new NameValueCollection { { "product", item.id }, { "partClass", item.partClass.ToString() }, { "language", lngCode }, { "source", s_settings.cloudMode.ToString() } };
            string url = s_settings.webFolder.TrimEnd('/') + "/telemetry";
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    using (var web = new WebClient())
                    {
                        web.UploadValues(url, values);
                    }
                }
                catch (WebException ex)
                {
                    CCommonUtils.logException(ex);
                }
            });
        }

        private static void settingsUpdated()
        {
            CProductSearchManager.instance.settings = s_settings;
            primaryPcId = (partClassId)s_settings.partClassIds[0];
        }

        private static CBrowseSettings s_settings;
    }
}
