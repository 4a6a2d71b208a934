// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Document): one transaction group over several documents.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Document;

/// <summary>Holds a transaction group in each document of a set and starts, assimilates or rolls them back together.</summary>
public partial class MultiTransactionGroup
{
	private readonly List<TransactionGroup> m_groups = new List<TransactionGroup>();

	public MultiTransactionGroup(DocumentSet documents, string name)
	{
		foreach (Autodesk.Revit.DB.Document doc in documents)
			m_groups.Add(new TransactionGroup(doc, name));
	}

	public void Start()
	{
		m_groups.ForEach(g => g.Start());
	}

	public bool HasStarted() => m_groups.Any(g => g.HasStarted());

	/// <summary>The status of the groups (they move together; the first one tells).</summary>
	public TransactionStatus GetStatus() => m_groups.Count == 0 ? TransactionStatus.Uninitialized : m_groups[0].GetStatus();

	public void Assimilate()
	{
		m_groups.ForEach(g => g.Assimilate());
	}

	public void RollBack()
	{
		m_groups.ForEach(g => g.RollBack());
	}
}
