using System;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// One step of a batch process: a command with its options file, or a reference to another
    /// process. Items sort by their priority.
    /// </summary>
    public class BatchItem : IComparable<BatchItem>
    {
        /// <summary>
        /// A reference to the process with the given id.
        /// </summary>
        public BatchItem(string processName, Guid processRef)
        {
            Name = processName;
            ProcessRef = processRef;
        }

        public BatchItem(BatchCommand command)
        {
            Command = command;
            Name = command.Title;
        }

        public string Name { get; set; }

        public Guid ProcessRef { get; set; }

        public BatchCommand Command { get; set; }

        public string OptionsPath { get; set; } = string.Empty;

        public BatchOptionsInfo OptionsInfo { get; set; }

        public int SortPriority { get; set; }

        /// <summary>
        /// A command item is valid when its options file, if the command needs one, exists; a
        /// process reference when it refers to a process.
        /// </summary>
        public bool IsValid()
        {
            if (Command == null)
                return ProcessRef != Guid.Empty;
            return !OptionsInfo.IsRequired || (!string.IsNullOrEmpty(OptionsPath) && System.IO.File.Exists(OptionsPath));
        }

        public int CompareTo(BatchItem other)
        {
            return other == null ? 1 : SortPriority.CompareTo(other.SortPriority);
        }
    }
}
