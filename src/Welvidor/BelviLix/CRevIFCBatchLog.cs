/*
 * Collects text rows for IFC batch export logs in two roles. A per-configuration instance is
 * started with initConfLog, which places its file next to the IFC file and writes a header, and is
 * then filled by addConfResults. A main instance gathers rows across the whole batch. saveMainLog
 * puts a header in front of them in a new instance, saves that under the local application data
 * folder, opens it in Notepad and then clears the gathered rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevIFCBatchLog
    {
        private string m_path;
        /// <summary>
        /// Rows in output order; an empty string stands for a blank line.
        /// </summary>
        private List<string> m_rows;

        public CRevIFCBatchLog()
        {
            m_path = "";
            m_rows = new List<string>();
        }

        public void reset()
        {
            m_path = "";
            m_rows.Clear();
        }

        public void addRow(string row)
        {
            m_rows.Add(row);
        }

        public void newLine()
        {
            m_rows.Add("");
        }

        public void saveMainLog()
        {
            CRevIFCBatchLog log = null;
            String rvtDir = null;

            // With nothing gathered, no file is written and Notepad is not opened.
            if (this.m_rows.Count == 0)
            {
                return;
            }

            rvtDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // A separate instance holds the header plus a copy of the rows, so this instance's own
            // rows never get the header; the copy is made before reset clears them.
            log = new CRevIFCBatchLog();
            log.m_path = rvtDir + "\\JalbeTra\\BelviLix-RS\\" +  Module1.getInstallVer() + "\\IFCBatchExport.log";

            log.addRow(CRevString.localStr(44912, "BelviLix IFC batch export log"));
            log.newLine();

            DateTime datetime = System.DateTime.Now;
            log.addRow(String.Format(CRevString.localStr(44920, "Export executed") + ": {0} {1}", datetime.ToLongTimeString(), datetime.ToLongDateString()));
            log.newLine();

            log.addRow(CRevString.localStr(44924, "Results of IFC batch export") + ":");
            log.newLine();

            log.m_rows.AddRange(this.m_rows);
            log.save();

            System.Diagnostics.Process.Start("notepad.exe", log.m_path);

            // Clearing afterwards lets the same main log collect the next batch from an empty
            // state.
            reset();
        }

        public void initConfLog(String ifcPath, String confName, CRevIFCBatchProject batchProject)
        {
            string path = null;
            string logName = null;
            List<string> opened_worksets = null;

            path = System.IO.Path.GetDirectoryName(ifcPath);
            logName = System.IO.Path.GetFileNameWithoutExtension(ifcPath);
            // For example, an ifcPath of C:\out\model.ifc with the default text gives
            // C:\out\model_IFC batch export.log.
            this.m_path = System.IO.Path.Combine(path, logName + "_" + CRevString.localStr(44926, "IFC batch export") + ".log");

            this.m_rows.Clear();

            addRow(CRevString.localStr(44912, "BelviLix IFC batch export log"));
            newLine();
            // The {0,-30} format left-aligns each label in a 30-character column so the values
            // line up under each other.
            addRow(String.Format("{0,-30}{1}", CRevString.localStr(44914, "Revit project") + ":", batchProject.printOutPath()));
            addRow(String.Format("{0,-30}{1}", CRevString.localStr(44916, "IFC file") + ":", ifcPath));
            addRow(String.Format("{0,-30}{1}", CRevString.localStr(44918, "Configuration") + ":", confName));
            opened_worksets = batchProject.getOpenedWorksetNames();
            if (opened_worksets.Count != 0)
            {
                addRow(String.Format("{0,-30}{1}", CRevString.localStr(44940, "Opened worksets") + ":", String.Join(", ", opened_worksets)));
            }
            if (batchProject.configurations.Count != 0)
            {
                addRow(String.Format("{0,-30}{1}", CRevString.localStr(44206, "Configurations") + ":", String.Join(", ", batchProject.configurations)));
            }
            newLine();

            DateTime datetime = System.DateTime.Now;
            addRow(String.Format("{0,-30}{1}, {2}", CRevString.localStr(44920, "Export executed") + ":", datetime.ToLongDateString(), datetime.ToLongTimeString()));
        }

        public void addConfResults(CRevIfcExporter ifcExporter)
        {
            List<string> rows = null;
            newLine();

            rows = ifcExporter.ifcLogToStringList();
            // An exporter that logged nothing gets a single explanatory row instead of an empty
            // section.
            if (rows.Count == 0)
            {
                addRow(CRevString.localStr(44950, "Valid objects to be exported not found"));
                return;
            }

            foreach (string row in rows)
            {
                addRow(row);
            }
        }
    }
}
