using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The component sizing options: the range (the whole model or picked branches) and whether
    /// locked components are unlocked.
    /// </summary>
    public class CRevComponentSizingVM : WindowVM
    {
        public CRevComponentSizingVM()
        {
            RangeVm = new CRevRangeVM(RangeType.All | RangeType.Selection);
            RangeVm.Range = RangeType.Selection;
        }

        public CRevRangeVM RangeVm { get; }

        public bool AutomaticUnlock
        {
            get { return PropertyValue(() => AutomaticUnlock); }
            set { SetPropertyValue(() => AutomaticUnlock, value); }
        }
    }
}
