using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// A named list of batch items run in order; a normal process can also be an item of a
    /// reactive one.
    /// </summary>
    public class BatchProcess : IBatchable
    {
        public Guid GlobalId { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public string Title => Name;

        public string Description { get; set; } = string.Empty;

        public BatchProcessType Type { get; set; }

        public bool IsActive { get; set; }

        public bool StopOnFail { get; set; }

        public List<BatchItem> Items { get; set; } = new List<BatchItem>();

        /// <summary>
        /// Runnable when it has items and every item is valid.
        /// </summary>
        public bool Validate()
        {
            return Items.Count > 0 && Items.All(bi => bi.IsValid());
        }
    }
}
