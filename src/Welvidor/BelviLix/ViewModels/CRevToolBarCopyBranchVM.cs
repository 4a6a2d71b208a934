namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Tool bar of the branch copy (CurveDrawToolbarOfCopyBranchUC): its mirror and copy check
    /// boxes, which the view writes through to the copy settings.
    /// </summary>
    public class CRevToolBarCopyBranchVM : CRevToolBarVM
    {
        public CRevToolBarCopyBranchVM(string title, string templateName, CopyBranchData copyBranchData) : base(title, templateName)
        {
            CopyBranchData = copyBranchData;
        }

        public CopyBranchData CopyBranchData { get; }

        public bool IsMirror { get => PropertyValue<bool>(); set => SetPropertyValue(value); }

        public bool IsCopy { get => PropertyValue<bool>(); set => SetPropertyValue(value); }
    }
}
