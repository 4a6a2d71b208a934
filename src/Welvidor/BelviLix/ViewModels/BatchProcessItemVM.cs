using Welvidor.BelviLix.Command.Batch;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A batch process in the batch manager's process list: name, description and, for a reactive
    /// process, whether it is active.
    /// </summary>
    internal class BatchProcessItemVM : SimpleItemVM<BatchProcess>
    {
        public BatchProcessItemVM(BatchProcess process)
            : base(process.Name, process.Description, 0, process)
        {
            UniqueId = process.GlobalId;
            IsActive = process.IsActive;
        }

        public bool IsReactive => Attachment.Type == BatchProcessType.Reactive;

        /// <summary>
        /// The process list sorts on this: reactive processes first.
        /// </summary>
        public bool IsRevitReactive => IsReactive;

        public bool IsValid
        {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
    }
}
