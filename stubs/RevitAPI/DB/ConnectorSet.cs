// Stand-in for Autodesk.Revit.DB.ConnectorSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class ConnectorSet : IEnumerable, System.IDisposable
{
	private readonly List<Connector> connectors;

	public ConnectorSet()
		: this(new List<Connector>())
	{
	}

	internal ConnectorSet(IEnumerable<Connector> connectors)
	{
		this.connectors = new List<Connector>(connectors);
	}

	public int Size => connectors.Count;

	public bool IsEmpty => connectors.Count == 0;

	public bool Insert(Connector connector)
	{
		if (connectors.Contains(connector))
		{
			return false;
		}
		connectors.Add(connector);
		return true;
	}

	public bool Contains(Connector connector) => connectors.Contains(connector);

	public bool Erase(Connector connector) => connectors.Remove(connector);

	public void Clear() => connectors.Clear();

	public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(connectors);

	public ConnectorSetIterator GetEnumerator() => ForwardIterator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	/// <summary>
	/// Does nothing here; Revit's Dispose releases the underlying native object.
	/// </summary>
	public void Dispose()
	{
	}
}
