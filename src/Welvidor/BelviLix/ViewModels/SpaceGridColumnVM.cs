namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A column of the space parameter update grids: a plain column, or an original/new value pair
    /// of one space value.
    /// </summary>
    public class SpaceGridColumnVM : CRevGridColumnVM
    {
        public SpaceGridColumnVM(string caption, string source1) : base(caption, source1)
        {
        }

        public SpaceGridColumnVM(string caption, string source1, string source2, SpaceColumnType columnType) : base(caption, source1, source2)
        {
            ColumnType = columnType;
        }

        public SpaceColumnType ColumnType { get; }
    }
}
