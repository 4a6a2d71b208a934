using System;
using System.Collections.Generic;
using System.IO;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// A batch run's log: lines gathered in memory, then added to the end of the log file.
    /// </summary>
    public class Log
    {
        private readonly FileInfo file;
        private readonly List<string> lines = new List<string>();

        public Log(FileInfo file)
        {
            this.file = file;
        }

        public void AddLine(string line)
        {
            lines.Add(line);
        }

        public void AddNewLine()
        {
            lines.Add(string.Empty);
        }

        /// <summary>
        /// False when the file can't be written.
        /// </summary>
        public bool Save()
        {
            try
            {
                file.Directory?.Create();
                File.AppendAllLines(file.FullName, lines);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
