// Stand-in for Autodesk.Revit.DB.FamilySizeTable of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A CSV lookup table: a header row ("name##spec##unit" cells) and value rows.</summary>
public partial class FamilySizeTable
{
	internal readonly List<string> lines;

	internal FamilySizeTable(IEnumerable<string> lines)
	{
		this.lines = lines.ToList();
	}

	private string[] Header => lines.Count == 0 ? new string[0] : lines[0].Split(',');

	public int NumberOfColumns => Header.Length;

	public int NumberOfRows => System.Math.Max(0, lines.Count - 1);

	public FamilySizeTableColumn GetColumnHeader(int index)
	{
		string[] cell = Header[index].Split(new[] { "##" }, System.StringSplitOptions.None);
		return new FamilySizeTableColumn(cell[0], cell.Length > 1 ? cell[1] : string.Empty);
	}

	public string AsValueString(int row, int column) => lines[row + 1].Split(',')[column];
}
