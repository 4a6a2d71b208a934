using Welvidor.BelviLix.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  public abstract partial class CRevProjectProductBaseTreeItemVM
  {
    /// <summary>
    /// Gives the model item the data (a product stores it as its BIM data), highlights the node by
    /// whether it now has BIM data and tells the listeners.
    /// </summary>
    public void setAssignment(IRevBimData data)
    {
      if (modelItem == null)
        return;
      modelItem.setBimData(data);
      IsHighlighted = modelItem.hasBimData;
      assignmentChanged?.Invoke(this, new TreeItemVMEventArgs(this));
    }
  }
}
