/*
 * Writes a crash report as prefixed lines under an information header, then the exceptions header
 * and the exception text, in UTF-8. Read parses that same layout back into a CRevReportData. The
 * operation list is written in the stack's enumeration order and rebuilt by reversing it before
 * pushing, so the stack top survives a write and read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Welvidor.BelviLix.ExceptionReports
{
    internal partial class CRevIniReportReaderWriter
    {
        /// <summary>
        /// Operations are written innermost first, separated by ';'. The exception text runs from
        /// the [Exceptions] header to the end of the file.
        /// </summary>
        public bool Write(string file, CRevReportData data)
        {
            // An empty path or missing data writes nothing and returns false.
            if (string.IsNullOrEmpty(file) || data == null)
                return false;
            try
            {
                var sb = new StringBuilder();
                sb.AppendLine(Section_Information);
                sb.AppendLine(Value_Time + data.time);
                sb.AppendLine(Value_RevitInfo + data.revitInfo);
                sb.AppendLine(Value_McrevInfo + data.mcrevInfo);
                sb.AppendLine(Value_RevitJournal + data.revitJournalFile);
                sb.AppendLine(Value_ProjectInfo + data.projectInfo);
                sb.AppendLine(Value_DatasetInfo + data.datasetInfo);
                sb.AppendLine(Value_McrevTraceFile + data.mcrevTraceFile);
                // A stack enumerates from the top, so the most recent operation comes first:
                // "Session" then a command pushed writes "Command;Session".
                sb.AppendLine(Value_Operations + string.Join(";", data.currentOperations));
                sb.AppendLine(Section_Exceptions);
                // Append, not AppendLine, so the file ends with the exception text itself and gets
                // no added line break.
                sb.Append(data.exceptionInfo);
                File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
                return true;
            }
            catch (IOException)
            {
                // Only I/O and access failures become false; other exceptions reach the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public bool Read(string file, CRevReportData data)
        {
            // On any false return the data object is left unchanged.
            if (string.IsNullOrEmpty(file) || data == null || !File.Exists(file))
                return false;
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            // The header must match a whole line exactly. Without it (index -1), every line is
            // read as information and exceptionInfo keeps its old value.
            int excStart = Array.IndexOf(lines, Section_Exceptions);
            int infoEnd = excStart < 0 ? lines.Length : excStart;
            for (int i = 0; i < infoEnd; i++)
            {
                string line = lines[i];
                // The first matching prefix wins, and a field missing from the file keeps its
                // previous value in data.
                if (line.StartsWith(Value_Time)) data.time = line.Substring(Value_Time.Length);
                else if (line.StartsWith(Value_RevitInfo)) data.revitInfo = line.Substring(Value_RevitInfo.Length);
                else if (line.StartsWith(Value_McrevInfo)) data.mcrevInfo = line.Substring(Value_McrevInfo.Length);
                else if (line.StartsWith(Value_RevitJournal)) data.revitJournalFile = line.Substring(Value_RevitJournal.Length);
                else if (line.StartsWith(Value_ProjectInfo)) data.projectInfo = line.Substring(Value_ProjectInfo.Length);
                else if (line.StartsWith(Value_DatasetInfo)) data.datasetInfo = line.Substring(Value_DatasetInfo.Length);
                else if (line.StartsWith(Value_McrevTraceFile)) data.mcrevTraceFile = line.Substring(Value_McrevTraceFile.Length);
                else if (line.StartsWith(Value_Operations))
                {
                    // Cleared first, so a repeated Operations line replaces the stack rather than
                    // adding to it.
                    data.currentOperations.Clear();
                    // Written innermost first: pushed back outermost first.
                    foreach (string op in Enumerable.Reverse(line.Substring(Value_Operations.Length).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)))
                        data.currentOperations.Push(op);
                }
            }
            // Lines are rejoined with Environment.NewLine, so a trailing line break of the stored
            // text is not kept.
            if (excStart >= 0)
                data.exceptionInfo = string.Join(Environment.NewLine, lines.Skip(excStart + 1));
            return true;
        }
    }
}
