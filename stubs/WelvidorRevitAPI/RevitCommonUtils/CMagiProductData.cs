// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the product data a product family's type carries.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

/// <summary>Reads the product data from the type's parameters (the family's first type when none is given).</summary>
public partial class CMagiProductData
{
	public CMagiProductData(Family family)
		: this(family, family?.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<FamilySymbol>().FirstOrDefault())
	{
	}

	public CMagiProductData(Family family, FamilySymbol symbol)
		: this((ElementType)symbol)
	{
	}

	public CMagiProductData(ElementType type)
	{
		CElementParameters p = new CElementParameters(type);
		string s = null;
		int i = 0;
		productFamilyId = p.tryGetValue(CParamId.MAGI_PRODUCT_ID, ref s) ? s : null;
		s = null;
		symbolId = p.tryGetValue("magi_symbolId", ref s) ? s : null;
		s = null;
		additionalSymbolId = p.tryGetValue("magi_additionalSymbolId", ref s) ? s : null;
		s = null;
		symbolFileName = p.tryGetValue("magi2DFilename", ref s) ? s : null;
		s = null;
		qpdHex = p.tryGetValue("magiQPD", ref s) ? s : null;
		s = null;
		XML = p.tryGetValue("magiXML", ref s) ? s : null;
		flags = p.tryGetValue("magiFlags", ref i) ? i : 0;
	}

	public string productFamilyId { get; }

	public int flags { get; }

	public string symbolId { get; }

	public string additionalSymbolId { get; }

	public string symbolFileName { get; }

	public string qpdHex { get; }

	public string XML { get; }
}
