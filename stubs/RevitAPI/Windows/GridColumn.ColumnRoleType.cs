// Stand-in for AdWindows.GridColumn.ColumnRoleType of the Autodesk Revit host's ribbon library (AdWindows): what a grid column is for; a column with no role set keeps 0.
namespace AdWindows;

public partial class GridColumn
{
	public enum ColumnRoleType
	{
		RowSelector = 1,
	}
}
