using System.Windows.Media;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Definition of a report grid column (DataGridColumnsBehavior.ColumnDefs): its caption, the
    /// data column it shows, an optional reference column to compare with, and the cell colours.
    /// </summary>
    public class CRevGridColumnVM : VMBase
    {
        public CRevGridColumnVM(string caption, string source1) : this(caption, source1, null)
        {
        }

        public CRevGridColumnVM(string caption, string source1, string source2)
        {
            Caption = caption;
            Source1 = source1;
            Source2 = source2;
        }

        public string Caption { get; }
        public string Source1 { get; }
        public string Source2 { get; set; }

        public AdWindows.GridColumn.ColumnRoleType Role { get; set; }
        public Color CellColor1 { get; set; }
        public Color CellColor2 { get; set; }
        public bool UseImageTemplate { get; set; }

        /// <summary>Whether the cells of Source1 and Source2 are set side by side for comparing.</summary>
        public bool CellComparisonHiglight { get; set; }

        public bool IsChecked
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue(value);
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
