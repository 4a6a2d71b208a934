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

	public override bool paramExists => false;

	public override string asString() => string.Empty;

	public override bool set(int value) => false;

	public override bool set(double value) => false;

	public override bool set(string value) => false;
}
