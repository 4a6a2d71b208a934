/*
 * Code-behind for several WPF windows whose layout comes from XAML, each constructor loading that
 * markup through InitializeComponent. Two modeless windows turn a double-click on a data grid cell
 * into a call to an assigned EditCellAction. The element group editor requires its enter/leave
 * handler at construction.
 */
namespace Welvidor.BelviLix.GUI.Views
{
  using System;
  using System.Windows.Controls;

  public partial class MapPipeSeriesWindow : CRevFilterableWindow
  {
    public MapPipeSeriesWindow()
    {
      this.InitializeComponent();
    }
  }

  public partial class ConnectionNodeLinkWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase
  {

    public ConnectionNodeLinkWindow()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Set by whoever opens the window; the double-click handler calls it with the clicked column's
    /// DisplayIndex and the cell's DataContext, which in a DataGrid is the row's item.
    /// </summary>
    public Action<int, Object> EditCellAction { get; set; }

    protected void DataGridCell_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Only clicks whose routed source is a cell are handled; double-clicks elsewhere in the grid
      // do nothing here.
      if (e.Source is System.Windows.Controls.DataGridCell)
      {
        System.Windows.Controls.DataGridCell cell = e.Source as System.Windows.Controls.DataGridCell;
        if (cell.Column != null)
        {
          // DisplayIndex follows the column's current on-screen position, so if the user drags a
          // column from third to first place, it reports 0 instead of 2.
          EditCellAction(cell.Column.DisplayIndex, cell.DataContext);
        }
      }
    }
  }

  public partial class GenericDistributionBoxWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {

    public GenericDistributionBoxWindow()
    {
      this.InitializeComponent();
    }
  }

  public partial class EditElementGroupWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase
  {
    public EditElementGroupWindow(Welvidor.WPFAPI.Views.Interfaces.IEnterLeaveHandler elh)
    {
      // Rejecting null here means EditElementGroupWindow's EnterLeaveHandler is never null once
      // constructed, since only this constructor sets it.
      if (null == elh)
        throw new ArgumentNullException("elh");

      // Assigned before the markup loads, so the handler is already set while InitializeComponent
      // runs.
      this.EnterLeaveHandler = elh;
      this.InitializeComponent();
    }

    public Welvidor.WPFAPI.Views.Interfaces.IEnterLeaveHandler EnterLeaveHandler { get; private set; }

  }

  public partial class MultiSelectionListWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {

    public MultiSelectionListWindow()
    {
      this.InitializeComponent();
    }
  }

  public partial class PanelBorderArrowWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {

    public PanelBorderArrowWindow()
    {
      this.InitializeComponent();
    }
  }

  public partial class LODSelectionWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {

    public LODSelectionWindow()
    {
      this.InitializeComponent();
    }
  }

  public partial class ManageConnectionNodeLinkWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase
  {

    public ManageConnectionNodeLinkWindow()
    {
      this.InitializeComponent();
    }

    public Action<int, Object> EditCellAction { get; set; }

    protected void DataGridCell_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (e.Source is System.Windows.Controls.DataGridCell)
      {
        System.Windows.Controls.DataGridCell cell = e.Source as System.Windows.Controls.DataGridCell;
        if (cell.Column != null)
        {
          // Same forwarding as in ConnectionNodeLinkWindow: the display index and row item go to
          // the assigned action.
          EditCellAction(cell.Column.DisplayIndex, cell.DataContext);
        }
      }
    }
  }

  public partial class ManageElementGroupsWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase
  {
    public ManageElementGroupsWindow()
    {
      this.InitializeComponent();
    }

  }

  public partial class ManageProductAttachmentsWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {

    public ManageProductAttachmentsWindow()
    {
      this.InitializeComponent();
    }
  }

  public partial class RemoveBendSymbolsWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {

    public RemoveBendSymbolsWindow()
    {
      this.InitializeComponent();
    }
  }
}
