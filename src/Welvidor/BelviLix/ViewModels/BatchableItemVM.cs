using Welvidor.BelviLix.Command.Batch;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// An entry of the batch manager's available items: a batchable command, or a normal process
    /// that reactive processes can refer to.
    /// </summary>
    internal class BatchableItemVM : SimpleItemVM<IBatchable>
    {
        /// <summary>
        /// The placeholder that clears the list's current item.
        /// </summary>
        public static readonly BatchableItemVM Empty = new BatchableItemVM(string.Empty, string.Empty, null);

        public BatchableItemVM(string text1, string text2, IBatchable attachment)
            : base(text1, text2, 0, attachment)
        {
        }

        public new BatchItemRole Role
        {
            get { return (BatchItemRole)base.Role; }
            set { base.Role = (int)value; }
        }

        /// <summary>
        /// Process for a batch process, else a command.
        /// </summary>
        public BatchItemRole ItemRole => Attachment is BatchProcess ? BatchItemRole.Process : BatchItemRole.BatchItem;

        public bool EnableOptions { get; set; }

        public string OptionsText { get; set; }
    }
}
