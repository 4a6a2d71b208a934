using System.IO;

namespace Welvidor.BelviLix
{
    public partial class CRevIFCBatchLog
    {
        /// <summary>Writes the rows to the log file, one a line, making its folder when missing.</summary>
        public void save()
        {
            string dir = Path.GetDirectoryName(m_path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllLines(m_path, m_rows);
        }
    }
}
