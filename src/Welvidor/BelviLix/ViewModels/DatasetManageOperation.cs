using Welvidor.BelviLix.Common.Project;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A dataset operation the dataset management window sends to whoever carries it out: either
    /// the dataset to connect, create or export to, or an operation without a dataset (import,
    /// disconnect). The receiver may set Result.
    /// </summary>
    public class DatasetManageOperation
    {
        public DatasetManageOperation(DatasetReference reference)
        {
            Reference = reference;
        }

        public DatasetManageOperation(DatasetOperationType type)
        {
            Type = type;
        }

        public DatasetReference Reference { get; }

        public DatasetOperationType Type { get; }

        public DatasetOperationResult? Result { get; set; }
    }
}
