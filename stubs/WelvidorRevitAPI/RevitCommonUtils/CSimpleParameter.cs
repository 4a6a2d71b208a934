// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a parameter known only by name, holding no value.
namespace Welvidor.RevitCommonUtils;

public partial class CSimpleParameter : CBaseParameter
{
	private readonly string m_name;

	public CSimpleParameter(string name)
	{
		m_name = name;
	}

	public override string name => m_name;

	public override bool hasValue => false;
}
