using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// The one manager of the Ecodial parameters: it holds the installation code data provider
    /// and the installation code map read from the provider's XML file.
    /// </summary>
    public class EcodialParameterManager
    {
        private static EcodialParameterManager sm_instance;

        private EcodialInstallationCodeMap m_installationCodeMap;

        private EcodialParameterManager()
        {
        }

        public static EcodialParameterManager Instance
        {
            get { return sm_instance ?? (sm_instance = new EcodialParameterManager()); }
        }

        /// <summary>
        /// The source of the installation code data; it names the map's XML file.
        /// </summary>
        public IElecInstallationCodeData InstallationCodeDataProvider { get; set; }

        /// <summary>
        /// The map read from the file the provider names; it is read again when the provider names
        /// another file. Without a provider or a file, the map is empty.
        /// </summary>
        public EcodialInstallationCodeMap GetInstallationCodeMap()
        {
            string xmlFilePath = null;
            if (InstallationCodeDataProvider != null && string.IsNullOrEmpty(InstallationCodeDataProvider.GetInstallationCodeMapXMLFilePath(out xmlFilePath)) == false)
            {
                xmlFilePath = null;
            }

            if (m_installationCodeMap == null || m_installationCodeMap.FilePath != xmlFilePath)
            {
                m_installationCodeMap = new EcodialInstallationCodeMap(xmlFilePath);
            }

            return m_installationCodeMap;
        }

        /// <summary>
        /// The text shown for a failed parameter operation: the status's name.
        /// </summary>
        public static string ParameterOperationFailureText(ParameterOperationStatus status)
        {
            return status.ToString();
        }
    }
}
