// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): reads and writes an element's parameters,
// shared ones by their GUID, family and predefined ones by name, built-in ones by their id.
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.RevitCommonUtils;

public partial class CElementParameters : IDisposable
{
	public CElementParameters()
	{
	}

	public CElementParameters(Element element)
	{
		this.element = element;
	}

	public Element element { get; private set; }

	/// <summary>Points the helper at another element.</summary>
	public void setElement(Element element) => this.element = element;

	/// <summary>The parameters of the element's type.</summary>
	public static CElementParameters typeParameters(Element element) => new CElementParameters(element?.Document?.GetElement(element.GetTypeId()));

	public Parameter getParameter(ParameterKey key) => key.Find(element);

	public CParameter parameter(ParameterKey key)
	{
		Parameter p = key.Find(element);
		return p == null ? null : new CParameter(p);
	}

	/// <summary>The first of the parameters (by GUID, then by name) that the element has.</summary>
	public CParameter parameter(Guid guid, string name) => parameter(guid) ?? parameter(name);

	/// <summary>Finds the parameter of an identifier text (see ParameterKey.FromIdentifier).</summary>
	public bool getParameter(ref Parameter parameter, string identifier)
	{
		parameter = ParameterKey.FromIdentifier(identifier).Find(element);
		return parameter != null;
	}

	/// <summary>The element's parameter of the identifier, or null.</summary>
	public static CParameter parameter(IParameterIdentifier identifier, Element element)
	{
		Parameter p = ParameterKey.FromIdentifier(identifier.IdentifierString).Find(element);
		return p == null ? null : new CParameter(p);
	}

	public bool paramExists(ParameterKey key) => key.Find(element) != null;

	public bool hasValue(ParameterKey key) => key.Find(element)?.HasValue ?? false;

	public bool isReadOnlyParam(ParameterKey key) => key.Find(element)?.IsReadOnly ?? true;

	public bool tryGetValue<T>(ParameterKey key, ref T value) => tryGetValue(element, key, ref value);

	/// <summary>As tryGetValue.</summary>
	public bool tryGetValue2<T>(ParameterKey key, ref T value) => tryGetValue(element, key, ref value);

	public bool tryGetValue2(ParameterKey key, out double value) => tryGetValue(element, key, out value);

	public bool tryGetValue2(ParameterKey key, out int value) => tryGetValue(element, key, out value);

	public bool tryGetValue2(ParameterKey key, out string value) => tryGetValue(element, key, out value);

	public bool tryGetValue(ParameterKey key, out double value) => tryGetValue(element, key, out value);

	public bool tryGetValue(ParameterKey key, out int value) => tryGetValue(element, key, out value);

	public bool tryGetValue(ParameterKey key, out string value) => tryGetValue(element, key, out value);

	public bool tryGetValue(ParameterKey key, out ElementId value) => tryGetValue(element, key, out value);

	/// <summary>A number read in the given unit.</summary>
	public bool tryGetValue(ParameterKey key, out double value, ForgeTypeId unit)
	{
		value = 0.0;
		return tryGetValue(element, key, ref value, unit);
	}

	public bool tryGetValue<T>(ParameterKey key, ref T value, ForgeTypeId unit) => tryGetValue(element, key, ref value, unit);

	public bool tryGetValue2(ParameterKey key, out double value, ForgeTypeId unit) => tryGetValue(key, out value, unit);

	public bool tryGetValue2<T>(ParameterKey key, ref T value, ForgeTypeId unit) => tryGetValue(element, key, ref value, unit);

	public bool setValue<T>(ParameterKey key, T value) => setValue(element, key, value);

	/// <summary>A number given in the unit, stored in internal units.</summary>
	public bool setValue<T>(ParameterKey key, T value, ForgeTypeId unit) => setValue(element, key, value, unit);

	/// <summary>Gives the parameter the value the same parameter has on the source element.</summary>
	public bool copyValueFrom(ParameterKey key, Element source)
	{
		Parameter from = key.Find(source);
		Parameter to = key.Find(element);
		return from != null && to != null && new CParameter(to).copyValueFrom(new CParameter(from));
	}

	/// <summary>Empties the parameter (no text, zero, no element).</summary>
	public bool resetValue(ParameterKey key)
	{
		Parameter p = key.Find(element);
		if (p == null || p.IsReadOnly)
			return false;
		switch (p.StorageType)
		{
			case StorageType.Double: return p.Set(0.0);
			case StorageType.Integer: return p.Set(0);
			case StorageType.ElementId: return p.Set(ElementId.InvalidElementId);
			default: return p.Set(string.Empty);
		}
	}

	public static bool tryGetValue<T>(Element element, ParameterKey key, ref T value)
	{
		Parameter p = key.Find(element);
		if (p == null || !p.HasValue)
			return false;
		object v = read(p, typeof(T));
		if (v == null)
			return false;
		value = (T)v;
		return true;
	}

	public static bool tryGetValue2<T>(Element element, ParameterKey key, ref T value) => tryGetValue(element, key, ref value);

	/// <summary>A number read in the given unit.</summary>
	public static bool tryGetValue<T>(Element element, ParameterKey key, ref T value, ForgeTypeId unit)
	{
		double internalValue = 0.0;
		if (!tryGetValue(element, key, ref internalValue))
			return false;
		value = (T)Convert.ChangeType(UnitUtils.ConvertFromInternalUnits(internalValue, unit), typeof(T));
		return true;
	}

	/// <summary>A number given in the unit, stored in internal units.</summary>
	public static bool setValue<T>(Element element, ParameterKey key, T value, ForgeTypeId unit)
	{
		return setValue(element, key, UnitUtils.ConvertToInternalUnits(Convert.ToDouble(value), unit));
	}

	public static bool tryGetValue(Element element, ParameterKey key, out double value) => tryOut(element, key, out value);

	public static bool tryGetValue(Element element, ParameterKey key, out int value) => tryOut(element, key, out value);

	public static bool tryGetValue(Element element, ParameterKey key, out string value) => tryOut(element, key, out value);

	public static bool tryGetValue(Element element, ParameterKey key, out ElementId value) => tryOut(element, key, out value);

	public static bool setValue<T>(Element element, ParameterKey key, T value)
	{
		Parameter p = key.Find(element);
		if (p == null || p.IsReadOnly)
			return false;
		switch (value)
		{
			case string s: return p.StorageType == StorageType.String ? p.Set(s) : p.SetValueString(s);
			case double d: return p.Set(d);
			case float f: return p.Set((double)f);
			case int i: return p.Set(i);
			case short sh: return p.Set((int)sh);
			case long l: return p.StorageType == StorageType.ElementId ? p.Set(new ElementId(l)) : p.Set((int)l);
			case bool b: return p.Set(b ? 1 : 0);
			case ElementId id: return p.Set(id);
			case Enum e: return p.Set(Convert.ToInt32(e));
			default: return value != null && p.Set(value.ToString());
		}
	}

	private static bool tryOut<T>(Element element, ParameterKey key, out T value)
	{
		value = default(T);
		return tryGetValue(element, key, ref value);
	}

	/// <summary>The parameter's value as the wanted type, or null when it cannot be one.</summary>
	private static object read(Parameter p, Type type)
	{
		if (type == typeof(string))
			return p.StorageType == StorageType.String ? p.AsString() : p.AsValueString();
		if (type == typeof(double))
			return p.StorageType == StorageType.String && double.TryParse(p.AsString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : p.AsDouble();
		if (type == typeof(int))
			return p.StorageType == StorageType.String && int.TryParse(p.AsString(), out int i) ? i : p.AsInteger();
		if (type == typeof(short))
			return (short)p.AsInteger();
		if (type == typeof(long))
			return p.StorageType == StorageType.ElementId ? p.AsElementId().Value : p.AsInteger();
		if (type == typeof(bool))
			return p.AsInteger() != 0;
		if (type == typeof(ElementId))
			return p.AsElementId();
		if (type.IsEnum)
			return Enum.ToObject(type, p.AsInteger());
		return null;
	}

	public void Dispose()
	{
	}
}
