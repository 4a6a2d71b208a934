namespace RenriRix.Data.Config
{
    /// <summary>
    /// Where issue reports are mailed, from the loaded configuration.
    /// </summary>
    public class ReportConfig
    {
        private readonly ConfigData data;

        public ReportConfig(ConfigData data)
        {
            this.data = data;
        }

        public string SupportEmailAddress => data.SupportEmailAddress;
    }
}
