// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the common base of the parameter wrappers.
using System;

namespace Welvidor.RevitCommonUtils;

public abstract partial class CBaseParameter : IDisposable
{
	public abstract string name { get; }

	public abstract bool hasValue { get; }

	public virtual void Dispose()
	{
	}
}
