namespace RenriRix.Data.Report
{
    /// <summary>
    /// An issue or suggestion report, as mailed to support.
    /// </summary>
    public class Report
    {
        public string UserName { get; set; }

        public ReportMeta Meta { get; set; } = new ReportMeta();

        public ReportData Data { get; set; } = new ReportData();

        public string DataFilePath { get; set; }

        public string EncryptedData { get; set; }
    }
}
