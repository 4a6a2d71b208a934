namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A batch manager request sent through the messenger, with what it concerns: the new or
    /// edited process, or the id of the removed one.
    /// </summary>
    internal class BatchUIOperationMessage
    {
        public BatchUIOperationMessage(object sender, BatchUIOperation operation)
        {
            Sender = sender;
            Operation = operation;
        }

        public object Sender { get; }

        public BatchUIOperation Operation { get; }

        public object Content { get; set; }
    }
}
