/*
 * Holds one mapping row: a collection view of candidate parameters, the chosen parameter, and a
 * reset command. The reset clears both the view's current item and the selection, then
 * re-announces whether any parameter is selected.
 */
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public class CRevMappingItemVM : SimpleItemVM
  {
    public virtual ListCollectionView parameters
    {
      get { return PropertyValue<ListCollectionView>("parameters"); }
    }
    public virtual CRevParameterItemVM selectedParam
    {
      get { return PropertyValue<CRevParameterItemVM>("selectedParam"); }
      set { SetPropertyValue("selectedParam", value); }
    }

    /// <summary>
    /// This is computed from selectedParam and has no stored value of its own. A bound view only
    /// sees it change when NotifyPropertyChanged("isParamSelected") is raised by hand, as the reset
    /// does.
    /// </summary>
    public bool isParamSelected
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return selectedParam != null; }
    }

    public virtual RelayCommand resetMappingCmd
    {
      get { return PropertyValue<RelayCommand>("resetMappingCmd"); }
      set { SetPropertyValue("resetMappingCmd", value); }
    }

    private void resetMappingCmdExecute(object param)
    {
      // parameters can be null when no list has been assigned. MoveCurrentTo(null) leaves the view
      // with no current item, so a bound combo shows empty.
      if (parameters != null)
        parameters.MoveCurrentTo(null);
      //Manually update selected parameter. The WPF mechanism of updating
      //is unreliable and sometimes doesn't switch the selected parameter
      //to empty after a combo emptying with "Reset mapping"
      selectedParam = null;
      NotifyPropertyChanged("isParamSelected");
    }
  }
}
