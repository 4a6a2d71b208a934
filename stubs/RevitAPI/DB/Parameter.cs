// Stand-in for Autodesk.Revit.DB.Parameter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB;

/// <summary>A value held by an element, found by built-in id, name or shared-parameter GUID.</summary>
public partial class Parameter
{
	internal Parameter(Element element, Definition definition, object value, Guid guid)
	{
		Element = element;
		Definition = definition;
		Value = value;
		GUID = guid;
	}

	internal object Value { get; set; }

	public Element Element { get; }

	public Definition Definition { get; }

	public Guid GUID { get; }

	public bool IsShared => GUID != Guid.Empty;

	public ElementId Id => Definition is InternalDefinition { BuiltInParameter: not BuiltInParameter.INVALID } d ? new ElementId(d.BuiltInParameter) : Definition.Id;

	public StorageType StorageType => Definition.StorageType;

	public bool IsReadOnly { get; internal set; }

	public bool UserModifiable => !IsReadOnly;

	public bool HasValue => Value != null;

	public double AsDouble() => Value switch { double d => d, int i => i, _ => 0.0 };

	public int AsInteger() => Value switch { int i => i, double d => (int)d, ElementId id => id.IntegerValue, _ => 0 };

	public string AsString() => StorageType == StorageType.String ? Value as string : null;

	public ElementId AsElementId() => Value as ElementId ?? ElementId.InvalidElementId;

	/// <summary>
	/// This stub gives the raw stored value, with doubles in invariant culture, whereas Revit
	/// formats the value in the document's display units.
	/// </summary>
	public string AsValueString() => Value switch
	{
		null => null,
		double d => d.ToString(CultureInfo.InvariantCulture),
		_ => Value.ToString()
	};

	public bool Set(double value) => SetValue(StorageType == StorageType.Integer ? (int)value : value);

	public bool Set(int value) => SetValue(StorageType == StorageType.Double ? (double)value : value);

	public bool Set(string value) => SetValue(value);

	public bool Set(ElementId value) => SetValue(value);

	/// <summary>
	/// Text is parsed as a plain invariant number here, and Revit's unit-aware parsing of the
	/// displayed form is not imitated.
	/// </summary>
	public bool SetValueString(string text)
	{
		switch (StorageType)
		{
			case StorageType.Double:
				return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && Set(d);
			case StorageType.Integer:
				return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && Set(i);
			default:
				return Set(text);
		}
	}

	private bool SetValue(object value)
	{
		if (IsReadOnly)
		{
			throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter " + Definition.Name + " is read-only.");
		}
		Element?.Document?.LogChange(Element, Definition.Name, Value, value);
		Value = value;
		return true;
	}
}
