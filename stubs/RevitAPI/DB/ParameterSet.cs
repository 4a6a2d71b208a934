// Stand-in for Autodesk.Revit.DB.ParameterSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class ParameterSet : IEnumerable<Parameter>
{
	private readonly List<Parameter> parameters;

	public ParameterSet()
		: this(new List<Parameter>())
	{
	}

	internal ParameterSet(IEnumerable<Parameter> parameters)
	{
		this.parameters = new List<Parameter>(parameters);
	}

	public int Size => parameters.Count;

	public bool IsEmpty => parameters.Count == 0;

	public IEnumerator<Parameter> GetEnumerator() => parameters.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
