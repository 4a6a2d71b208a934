/*
 * List-item view model for a panel name. It orders items by name using NaturalStringOrderComparer
 * and records whether the panel belongs to the project.
 */
using System;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
  // View Model for panel name 
  [DefaultMemberAttribute("Item")]
  public class CRevPanelItemVM: SimpleItemVM
  {
    private bool m_isProject;

    public CRevPanelItemVM(string panelName, bool isProjectPanel)
    {
        isProject = isProjectPanel;
        name = panelName;
    }
    public virtual string name {
        get { string result = PropertyValue<string>("name"); return result; }
        set { SetPropertyValue<string>("name", value); }
    }
    /// <summary>
    /// isProject is a plain field, unlike name, which goes through the base PropertyValue and
    /// SetPropertyValue store.
    /// </summary>
    public bool isProject { get { return m_isProject; }  set { m_isProject = value; } }

    public override int CompareTo(object obj)
    {
      int retValue;
      CRevPanelItemVM otherItem = obj as CRevPanelItemVM;
      // Null, or any object that is not a CRevPanelItemVM, compares as equal and returns 0.
      if (otherItem == null) {
          retValue = 0;
      }
      else
      {
        NaturalStringOrderComparer  comparer = new NaturalStringOrderComparer();
        // A new comparer is created on every comparison; the result is the comparer's order of the
        // two names.
        int compareResult = comparer.Compare(name, otherItem.name);
        GC.KeepAlive(this);
        retValue = compareResult;
      }
      return retValue;
    }
  }
}
