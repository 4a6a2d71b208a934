// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the product data a product family's types carry
// in their parameters; read from the first type, written to every type it is for.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CMagiProductData
{
	private readonly List<ElementType> m_types;

	/// <summary>The data of all types of the family.</summary>
	public CMagiProductData(Family family)
	{
		m_types = family == null ? new List<ElementType>()
			: family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<ElementType>().ToList();
	}

	/// <summary>The data of one type of the family.</summary>
	public CMagiProductData(Family family, FamilySymbol symbol)
		: this((ElementType)symbol)
	{
	}

	public CMagiProductData(ElementType type)
	{
		m_types = type == null ? new List<ElementType>() : new List<ElementType> { type };
	}

	public string productFamilyId
	{
		get => text(CParamId.MAGI_PRODUCT_ID.ToString());
		set => write(CParamId.MAGI_PRODUCT_ID.ToString(), value);
	}

	public int flags
	{
		get
		{
			int v = 0;
			return m_types.Count > 0 && CElementParameters.tryGetValue(m_types[0], "magiFlags", ref v) ? v : 0;
		}
		set => write("magiFlags", value);
	}

	public string symbolId
	{
		get => text("magi_symbolId");
		set => write("magi_symbolId", value);
	}

	public string additionalSymbolId
	{
		get => text("magi_additionalSymbolId");
		set => write("magi_additionalSymbolId", value);
	}

	public string symbolFileName
	{
		get => text("magi2DFilename");
		set => write("magi2DFilename", value);
	}

	public string qpdHex
	{
		get => text("magiQPD");
		set => write("magiQPD", value);
	}

	public string XML
	{
		get => text("magiXML");
		set => write("magiXML", value);
	}

	/// <summary>True when the product data is still in the old form ("magiQpd" instead of "magiQPD").</summary>
	public bool dataInLegacyFormat => m_types.Count > 0 && m_types[0].LookupParameter("magiQPD") == null && m_types[0].LookupParameter("magiQpd") != null;

	private string text(string name)
	{
		string s = null;
		return m_types.Count > 0 && CElementParameters.tryGetValue(m_types[0], name, ref s) ? s : null;
	}

	private void write<T>(string name, T value)
	{
		foreach (ElementType type in m_types)
			CElementParameters.setValue(type, name, value);
	}
}
