// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the common base of the parameter wrappers.
using System;

namespace Welvidor.RevitCommonUtils;

public abstract partial class CBaseParameter : IDisposable
{
	/// <summary>A Revit parameter in the wrapper.</summary>
	public static implicit operator CBaseParameter(Autodesk.Revit.DB.Parameter parameter) => parameter == null ? null : new CParameter(parameter);

	public abstract string name { get; }

	public abstract bool hasValue { get; }

	/// <summary>Whether the element has the parameter.</summary>
	public abstract bool paramExists { get; }

	public abstract string asString();

	public abstract bool set(int value);

	public abstract bool set(double value);

	public abstract bool set(string value);

	public virtual void Dispose()
	{
	}
}
