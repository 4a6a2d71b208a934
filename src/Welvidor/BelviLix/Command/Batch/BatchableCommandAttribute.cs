using System;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// Marks a command that the batch can run: its global id, its command id and its options.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BatchableCommandAttribute : Attribute
    {
        public BatchableCommandAttribute(string globalId, CommandId commandId)
        {
            GlobalId = new Guid(globalId);
            CommandId = commandId;
        }

        public Guid GlobalId { get; }

        public CommandId CommandId { get; }

        public bool OptionsRequired { get; set; }

        /// <summary>
        /// -1: no options description.
        /// </summary>
        public int OptionsLngId { get; set; } = -1;
    }
}
