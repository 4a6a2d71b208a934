using Welvidor.BelviLix.Command.Batch;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// An item of the current batch process in the batch manager, in its priority order.
    /// </summary>
    internal class BatchItemVM : SimpleItemVM<BatchItem>
    {
        /// <summary>
        /// The placeholder that clears the list's current item.
        /// </summary>
        public static readonly BatchItemVM Empty = new BatchItemVM(new BatchItem(string.Empty, System.Guid.Empty));

        public BatchItemVM(BatchItem item)
            : base(item.Name, item)
        {
            Priority = item.SortPriority;
            SetRole();
        }

        /// <summary>
        /// A process reference or a command, as the item now stands.
        /// </summary>
        public void SetRole()
        {
            Role = (int)(Attachment.Command == null ? BatchItemRole.Process : BatchItemRole.BatchItem);
        }
    }
}
