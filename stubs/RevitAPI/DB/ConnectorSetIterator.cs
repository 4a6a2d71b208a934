// Stand-in for Autodesk.Revit.DB.ConnectorSetIterator of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class ConnectorSetIterator : IEnumerator, System.IDisposable
{
	private readonly List<Connector> connectors;

	private int index = -1;

	internal ConnectorSetIterator(List<Connector> connectors)
	{
		this.connectors = new List<Connector>(connectors);
	}

	public object Current => index >= 0 && index < connectors.Count ? connectors[index] : null;

	public bool MoveNext() => ++index < connectors.Count;

	public void Reset() => index = -1;

	public void Dispose()
	{
	}
}
