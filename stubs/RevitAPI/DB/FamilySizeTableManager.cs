// Stand-in for Autodesk.Revit.DB.FamilySizeTableManager of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>The lookup tables (CSV) kept in a family, by name.</summary>
public partial class FamilySizeTableManager
{
	/// <summary>
	/// Managers are keyed by family id alone and the document is ignored, so families in different
	/// documents with the same id share tables.
	/// </summary>
	private static readonly Dictionary<ElementId, FamilySizeTableManager> Managers = new Dictionary<ElementId, FamilySizeTableManager>();

	private readonly Dictionary<string, FamilySizeTable> tables = new Dictionary<string, FamilySizeTable>();

	public static FamilySizeTableManager GetFamilySizeTableManager(Document document, ElementId familyId)
	{
		if (!Managers.TryGetValue(familyId, out FamilySizeTableManager manager))
		{
			Managers[familyId] = manager = new FamilySizeTableManager();
		}
		return manager;
	}

	public int NumberOfSizeTables => tables.Count;

	public IList<string> GetAllSizeTableNames() => tables.Keys.ToList();

	public FamilySizeTable GetSizeTable(string tableName) => tables.TryGetValue(tableName, out FamilySizeTable table) ? table : null;

	public bool HasSizeTable(string tableName) => tables.ContainsKey(tableName);

	public bool ImportSizeTable(Document document, string filePath, FamilySizeTableErrorInfo errorInfo)
	{
		// errorInfo is never filled here, unlike Revit.
		if (!File.Exists(filePath))
		{
			return false;
		}
		tables[Path.GetFileNameWithoutExtension(filePath)] = new FamilySizeTable(File.ReadAllLines(filePath));
		return true;
	}

	public bool ExportSizeTable(string tableName, string filePath)
	{
		if (!tables.TryGetValue(tableName, out FamilySizeTable table))
		{
			return false;
		}
		File.WriteAllLines(filePath, table.lines);
		return true;
	}

	public bool RemoveSizeTable(string tableName) => tables.Remove(tableName);
}
