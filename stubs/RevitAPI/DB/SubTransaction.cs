// Stand-in for Autodesk.Revit.DB.SubTransaction of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>A part of an open transaction; RollBack restores what changed since its Start.</summary>
public partial class SubTransaction : IDisposable
{
	private readonly Document document;

	private DocumentSnapshot snapshot;

	private TransactionStatus status = TransactionStatus.Uninitialized;

	public SubTransaction(Document document)
	{
		this.document = document;
	}

	public TransactionStatus GetStatus() => status;

	public bool HasStarted() => status != TransactionStatus.Uninitialized;

	public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;

	public TransactionStatus Start()
	{
		snapshot = document.TakeSnapshot();
		return status = TransactionStatus.Started;
	}

	public TransactionStatus Commit() => status = TransactionStatus.Committed;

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
