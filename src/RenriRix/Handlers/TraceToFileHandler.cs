/*
 * Trace listener that writes trace output to a timestamped debug log file in the logs folder. It
 * flushes after every write and is added to the global Trace listeners through StartListening.
 */
using System;
using System.Diagnostics;
using System.IO;
using RenriRix.Enums;

namespace RenriRix.Handlers
{
    public class TraceToFileHandler : TextWriterTraceListener
    {
        protected string LogFile { get; }


        /// <summary>
        /// Uses NewLogFile, which is computed once per process, so every instance built this way
        /// targets the same file.
        /// </summary>
        public TraceToFileHandler()
            : this(NewLogFile) { }

        /// <summary>
        /// The base class receives the file path and the listener name. The logs folder is created
        /// if it does not exist yet.
        /// </summary>
        public TraceToFileHandler(string file)
            : base(file, "SolvoVanCtrlTraceListener")
        {
            if (Directory.Exists(ConfigManager.Path.LogsPath) == false)
            {
                Directory.CreateDirectory(ConfigManager.Path.LogsPath);
            }

            LogFile = file;

            ErrorHandler.LogError($"Tracing information to a '{LogFile}' file...", ErrorLevel.INFO);
        }

        public void StartListening()
        {
            Trace.Listeners.Add(this);
        }


        /// <summary>
        /// Flushing after every write keeps the file current if the process ends abruptly.
        /// </summary>
        public override void Write(string message)
        {
            base.Write(message);
            Flush();
        }

        public override void WriteLine(string message)
        {
            base.WriteLine(message);
            Flush();
        }
        

        protected static string NewLogFile { get; }
            = $"{ConfigManager.Path.LogsPath}\\debug_log_{DateTime.Now.ToString("yyyyMMdd-HHmmss")}.txt";
    }
}
