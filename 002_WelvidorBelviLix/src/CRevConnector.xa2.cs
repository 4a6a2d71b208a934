using System.Globalization;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>
        /// The product database's connector type (connectorType / connection point type) of the
        /// connector, which the add-in's families keep as the number their connectors are
        /// described with; 0 for a connector described otherwise.
        /// </summary>
        public int connectorTypeQpd()
        {
            string text = m_connector?.Description;
            if (string.IsNullOrEmpty(text))
                return 0;
            int end = 0;
            while (end < text.Length && char.IsDigit(text[end]))
                end++;
            int type;
            return end > 0 && int.TryParse(text.Substring(0, end), NumberStyles.None, CultureInfo.InvariantCulture, out type) ? type : 0;
        }
    }
}
