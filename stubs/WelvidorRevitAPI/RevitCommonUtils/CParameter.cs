// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): reads and writes one Revit parameter.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CParameter : CBaseParameter
{
	public CParameter(Parameter parameter)
	{
		this.parameter = parameter;
	}

	public Parameter parameter { get; }

	public Definition Definition => parameter.Definition;

	public Element Element => parameter.Element;

	public override string name => parameter.Definition?.Name;

	public override bool hasValue => parameter.HasValue;

	public override bool paramExists => parameter != null;

	public bool isReadOnly => parameter.IsReadOnly;

	public bool isShared => parameter.IsShared;

	public System.Guid guid => parameter.GUID;

	public StorageType storageType => parameter.StorageType;

	public double asDouble() => parameter.AsDouble();

	/// <summary>The value in the given unit.</summary>
	public double asDouble(ForgeTypeId unit) => UnitUtils.ConvertFromInternalUnits(parameter.AsDouble(), unit);

	public int asInteger() => parameter.AsInteger();

	public ElementId asElementId() => parameter.AsElementId();

	/// <summary>Text parameters as they are, others as their value text.</summary>
	public override string asString() => parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();

	/// <summary>The value as text in the given unit (numbers converted from internal units).</summary>
	public string asString(ForgeTypeId unit)
	{
		return parameter.StorageType == StorageType.Double ? asDouble(unit).ToString(System.Globalization.CultureInfo.InvariantCulture) : asString();
	}

	public string asValueString() => parameter.AsValueString();

	public override bool set(int value) => setValue(value);

	public override bool set(double value) => setValue(value);

	public override bool set(string value) => setValue(value);

	/// <summary>Takes the other parameter's value.</summary>
	public bool copyValueFrom(CParameter source)
	{
		if (source?.parameter == null || !source.hasValue)
			return false;
		switch (source.storageType)
		{
			case StorageType.Double: return setValue(source.asDouble());
			case StorageType.Integer: return setValue(source.asInteger());
			case StorageType.ElementId: return setValue(source.asElementId());
			default: return setValue(source.parameter.AsString() ?? string.Empty);
		}
	}

	public bool setValue(double value) => !parameter.IsReadOnly && parameter.Set(value);

	public bool setValue(int value) => !parameter.IsReadOnly && parameter.Set(value);

	public bool setValue(string value) => !parameter.IsReadOnly && parameter.Set(value);

	public bool setValue(ElementId value) => !parameter.IsReadOnly && parameter.Set(value);

	public bool setValueString(string text) => !parameter.IsReadOnly && parameter.SetValueString(text);
}
