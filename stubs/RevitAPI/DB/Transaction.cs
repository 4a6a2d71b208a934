// Stand-in for Autodesk.Revit.DB.Transaction of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>Start/Commit/RollBack over the in-memory document; RollBack restores the snapshot taken at Start.</summary>
public partial class Transaction : IDisposable
{
	private readonly Document document;

	private DocumentSnapshot snapshot;

	private FailureHandlingOptions failureHandlingOptions = new FailureHandlingOptions();

	private string name;

	private TransactionStatus status = TransactionStatus.Uninitialized;

	public Transaction(Document document)
		: this(document, string.Empty)
	{
	}

	public Transaction(Document document, string name)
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
		// Only this object's own status is checked; openTransactions is counted but never tested,
		// so a second transaction can start in the same document, which Revit refuses.
		if (status == TransactionStatus.Started)
		{
			throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
		}
		snapshot = document.TakeSnapshot();
		document.openTransactions++;
		return status = TransactionStatus.Started;
	}

	public TransactionStatus Commit()
	{
		if (status != TransactionStatus.Started)
		{
			throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
		}
		// No regeneration or failure processing runs, so Commit always ends Committed, where Revit
		// may end RolledBack.
		document.openTransactions--;
		status = TransactionStatus.Committed;
		document.Application?.RaiseDocumentChanged(snapshot.Changes(Autodesk.Revit.DB.Events.UndoOperation.TransactionCommitted));
		return status;
	}

	public TransactionStatus Commit(FailureHandlingOptions options)
	{
		failureHandlingOptions = options;
		return Commit();
	}

	public TransactionStatus RollBack()
	{
		if (status != TransactionStatus.Started)
		{
			throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
		}
		snapshot.Restore();
		document.openTransactions--;
		return status = TransactionStatus.RolledBack;
	}

	public TransactionStatus RollBack(FailureHandlingOptions options) => RollBack();

	public FailureHandlingOptions GetFailureHandlingOptions() => failureHandlingOptions;

	public void SetFailureHandlingOptions(FailureHandlingOptions options) => failureHandlingOptions = options;

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing && status == TransactionStatus.Started)
		{
			RollBack();
		}
	}
}
