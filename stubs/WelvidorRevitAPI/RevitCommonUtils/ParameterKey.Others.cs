// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a CBuiltinParamId names its parameter by the id's name.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public readonly partial struct ParameterKey
{
	public static implicit operator ParameterKey(CBuiltinParamId id) => new ParameterKey(Guid.Empty, id.ToString(), BuiltInParameter.INVALID);
}
