using System;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// The command a batch item runs, known by the global id its BatchableCommand attribute gives.
    /// </summary>
    public class BatchCommand
    {
        public BatchCommand(IBatchable batchable)
        {
            GlobalId = batchable.GlobalId;
            Title = batchable.Title;
        }

        public Guid GlobalId { get; set; }

        public string Title { get; set; }
    }
}
