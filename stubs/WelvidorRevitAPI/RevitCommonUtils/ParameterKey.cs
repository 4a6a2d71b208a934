// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): how a helper call names a parameter
// (shared id, family id, predefined id, built-in parameter, name or GUID); finds it on an element.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public readonly partial struct ParameterKey
{
	private readonly Guid m_guid;
	private readonly string m_name;
	private readonly BuiltInParameter m_builtIn;

	private ParameterKey(Guid guid, string name, BuiltInParameter builtIn)
	{
		m_guid = guid;
		m_name = name;
		m_builtIn = builtIn;
	}

	public static implicit operator ParameterKey(CSharedParamId id) => new ParameterKey(CSharedParamDef.GuidOf(id), null, BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(Guid guid) => new ParameterKey(guid, null, BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(CParamId id) => new ParameterKey(Guid.Empty, id.ToString(), BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(PredefParamId id) => new ParameterKey(Guid.Empty, id.ToString(), BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(CBuiltinParamId id) => new ParameterKey(Guid.Empty, id.ToString(), BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(CMagiParamIds id) => new ParameterKey(Guid.Empty, id.ToString(), BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(string name) => new ParameterKey(Guid.Empty, name, BuiltInParameter.INVALID);

	public static implicit operator ParameterKey(BuiltInParameter id) => new ParameterKey(Guid.Empty, null, id);

	/// <summary>The key of a parameter identifier text: a GUID names a shared parameter, a number a built-in one, anything else a name.</summary>
	public static ParameterKey FromIdentifier(string identifier)
	{
		if (Guid.TryParse(identifier, out Guid guid))
			return guid;
		if (int.TryParse(identifier, out int builtIn))
			return (BuiltInParameter)builtIn;
		return identifier;
	}

	/// <summary>The element's parameter this key names, or null.</summary>
	public Parameter Find(Element element)
	{
		if (element == null)
			return null;
		if (m_guid != Guid.Empty)
			return element.get_Parameter(m_guid);
		if (m_name != null)
			return element.LookupParameter(m_name);
		return element.get_Parameter(m_builtIn);
	}
}
