using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// One element of the warnings dialog with the list of its own warnings and errors, errors
    /// first.
    /// </summary>
    public class WarningElemVM : SimpleItemVM<CRevWarningElementData>
    {
        public WarningElemVM(string text1, string text2, string text3, long id, CRevWarningElementData elemData)
            : base(text1, text2, text3, id, elemData)
        {
        }

        public ListCollectionView WarningList { get; private set; }

        public void AddWarnings(List<SimpleItemVM<CRevWarningItem>> warnings)
        {
            WarningList = new ListCollectionView(warnings);
            WarningList.SortDescriptions.Add(new System.ComponentModel.SortDescription("Priority", System.ComponentModel.ListSortDirection.Ascending));
        }
    }
}
