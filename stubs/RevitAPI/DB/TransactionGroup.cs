// Stand-in for Autodesk.Revit.DB.TransactionGroup of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>Groups transactions; RollBack restores what the group's transactions changed.</summary>
public partial class TransactionGroup : IDisposable
{
	private readonly Document document;

	private DocumentSnapshot snapshot;

	private string name;

	private TransactionStatus status = TransactionStatus.Uninitialized;

	public TransactionGroup(Document document)
		: this(document, string.Empty)
	{
	}

	public TransactionGroup(Document document, string name)
	{
		this.document = document;
		this.name = name;
	}

	public bool IsValidObject => true;

	public string GetName() => name;

	public void SetName(string name) => this.name = name;

	public TransactionStatus GetStatus() => status;

	public bool HasStarted() => status != TransactionStatus.Uninitialized;

	public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;

	public TransactionStatus Start(string name)
	{
		this.name = name;
		return Start();
	}

	public TransactionStatus Start()
	{
		snapshot = document.TakeSnapshot();
		return status = TransactionStatus.Started;
	}

	/// <summary>
	/// There is no check that Start ran, where Revit throws; Assimilate here only commits and does
	/// not merge the transactions into one undo item as Revit does.
	/// </summary>
	public TransactionStatus Commit() => status = TransactionStatus.Committed;

	public TransactionStatus Assimilate() => Commit();

	public TransactionStatus RollBack()
	{
		snapshot.Restore();
		return status = TransactionStatus.RolledBack;
	}

	public void Dispose()
	{
		if (status == TransactionStatus.Started)
		{
			RollBack();
		}
	}
}
