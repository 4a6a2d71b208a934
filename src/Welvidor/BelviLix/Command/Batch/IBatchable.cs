using System;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// What a batch process can hold: a batchable command, or another process referred to.
    /// </summary>
    public interface IBatchable
    {
        Guid GlobalId { get; }

        string Title { get; }
    }
}
