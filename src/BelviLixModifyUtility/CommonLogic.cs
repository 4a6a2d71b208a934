using System.IO;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace BelviLixModifyUtility
{
	/// <summary>
	/// Steps the modify tools share.
	/// </summary>
	public static class CommonLogic
	{
		/// <summary>
		/// The first type of the family of the file name: the family already in the document, else
		/// the one loaded from the file in the folder; null when the document lacks it and the file
		/// is missing or cannot be loaded.
		/// </summary>
		public static FamilySymbol LoadAndGetSymbolByRfaFileName(Document doc, string rfaName, string rfaFolder)
		{
			Family family = ElementIter.Family(doc, Path.GetFileNameWithoutExtension(rfaName));
			if (family == null)
			{
				string path = Path.Combine(rfaFolder, Path.HasExtension(rfaName) ? rfaName : rfaName + ".rfa");
				if (!File.Exists(path) || !doc.LoadFamily(path, out family))
					return null;
			}

			return family.LookupSymbol();
		}
	}
}
