/*
 * Wraps a label list in a ListCollectionView for a filter selector, keeps the chosen label, and
 * shows the selector only when the list holds more than one entry.
 */
using System.Collections;
using Welvidor.WPFAPI.ViewModels;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
  public class CRevLabelSelectorVM : VMBase
  {
    public CRevLabelSelectorVM(IList list)
    {
      FilterLabels = new ListCollectionView(list);
      SelectedFilterLabel = null;

      FilterVisibility = list == null ? false : list.Count > 1;
    }

    /// <summary>
    /// Picks the label whose Text1 equals selectedLabel, otherwise the first one; with labels [A,
    /// B] and "C" it selects A. An empty list leaves SelectedFilterLabel unset.
    /// </summary>
    public CRevLabelSelectorVM(IList list, string selectedLabel)
    {
      FilterLabels = new ListCollectionView(list);

      if (FilterLabels.Count > 0)
      {
        SelectedFilterLabel = FilterLabels.SourceCollection.Cast<SimpleItemVM>().
          FirstOrDefault(label =>
          {
            return label.Text1.Equals(selectedLabel);
          });

        // last fallback if not found (cannot be null)
        if (SelectedFilterLabel == null)
          {
            SelectedFilterLabel = FilterLabels.GetItemAt(0) as SimpleItemVM;
          }
        // Keeps the view's current item in step with SelectedFilterLabel.
        FilterLabels.MoveCurrentTo(SelectedFilterLabel);
      }

      FilterVisibility = list == null ? false : list.Count > 1;
    }

    public bool FilterVisibility
    {
      get { return PropertyValue(() => FilterVisibility); }
      set { SetPropertyValue(() => FilterVisibility, value); }
    }

    public ListCollectionView FilterLabels
    {
      get { return PropertyValue(() => FilterLabels); }
      set { SetPropertyValue(() => FilterLabels, value); }
    }

    public SimpleItemVM SelectedFilterLabel
    {
      get { return PropertyValue(() => SelectedFilterLabel); }
      set { SetPropertyValue(() => SelectedFilterLabel, value); }
    }
  }
}
