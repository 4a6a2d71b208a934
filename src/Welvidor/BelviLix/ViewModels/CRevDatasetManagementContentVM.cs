using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What the dataset window shows: the operation being edited (Close is the plain status view).
    /// </summary>
    public class CRevDatasetManagementContentVM : VMBase
    {
        public CRevDatasetManagementContentVM(DatasetOperationType type)
        {
            Type = type;
        }

        public DatasetOperationType Type { get; }

        /// <summary>True when the operation may be applied as it stands.</summary>
        public virtual bool ValidateContent()
        {
            return Type != DatasetOperationType.Close;
        }
    }
}
