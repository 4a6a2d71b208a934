// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a classification-system parameter id as a parameter key.
using Autodesk.Revit.DB;
using System;

namespace Welvidor.RevitCommonUtils;

public readonly partial struct ParameterKey
{
	public static implicit operator ParameterKey(eMCSParam id) => new ParameterKey(Guid.Empty, id.ToString(), BuiltInParameter.INVALID);
}
