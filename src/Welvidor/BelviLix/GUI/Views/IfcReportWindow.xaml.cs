/*
 * Code-behind for a modeless report window that sorts its list view when a column header is
 * clicked. It picks the direction from the two remembered fields and hands the sorting to the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;



namespace Welvidor.BelviLix.GUI.Views
{
   public partial class IfcReportWindow : ModelessWindowBase
   {
      /// <summary>
      /// Both fields start unset, so the first click on any header sorts ascending.
      /// </summary>
      GridViewColumnHeader lastHeaderClicked;
      ListSortDirection lastDirection;

      public IfcReportWindow() : base()
      {
         InitializeComponent();
      }

      private void ListView_HeaderClick(object sender, RoutedEventArgs e)
      {
         GridViewColumnHeader clickedHeader = e.OriginalSource as GridViewColumnHeader;
         if (clickedHeader == null)
            return;
         // The padding header, which fills the space after the last column, has no column to sort.
         if (clickedHeader.Role == GridViewColumnHeaderRole.Padding)
            return;

         // Clicking the same header again after Ascending gives Descending, while a new header, or
         // the same one after Descending, gives Ascending: clicking A three times gives Asc, Desc,
         // Asc.
         ListSortDirection direction = (clickedHeader != lastHeaderClicked || lastDirection == ListSortDirection.Descending) ?
               ListSortDirection.Ascending : ListSortDirection.Descending;

         GridViewColumnHeader header = clickedHeader.Column.Header as GridViewColumnHeader;
         string header_tag = header.Tag != null ? header.Tag.ToString() : null;
         // A header without a non-empty Tag neither sorts nor changes the remembered state.
         if (!string.IsNullOrEmpty(header_tag))
         {
            SortListView(header_tag, direction);
            lastHeaderClicked = clickedHeader;
            lastDirection = direction;
         }
      }

      private void SortListView(string sortBy, ListSortDirection direction)
      {
         // If the DataContext does not implement IRevSortable, the click does nothing.
         IRevSortable list = DataContext as IRevSortable;
         if (list != null)
         {
            list.Sort(sortBy, direction);
         }
      }
   }
}
