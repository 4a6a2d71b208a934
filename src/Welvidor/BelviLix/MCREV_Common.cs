/*
 * Wraps Revit transactions so that a started transaction is recorded as the document's active
 * transaction in CRevDocument and deregistered on commit, rollback or disposal.
 * CRevCustomTransaction attaches a failure preprocessor before committing and reports failed
 * elements when the commit rolls back, unless silentMode is set. CRevCustomTransactionAlsoRollback
 * does the same preprocessor setup before rolling back. The Start, Commit and RollBack methods
 * hide the base members with new, so the added behaviour applies only when they are called through
 * a variable of the derived type.
 */
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Транзакция, регистрирующая себя как активную в документе
	/// </summary>
	public class CRevTransaction : Transaction
	{
		public CRevTransaction(Document doc, string name)
			: base(doc, name)
		{
			m_doc = doc;
		}



		public CRevTransaction(Document doc)
			: base(doc)
		{
			m_doc = doc;
		}



		private void onDispose()
		{
			removeFromDocument();
		}



		public new TransactionStatus Start(string name)
		{
			TransactionStatus status = base.Start(name);
			// Only a successful start registers the transaction; a failed start leaves the
			// document's active transaction unchanged.
			if (status == TransactionStatus.Started)
				addAsActiveToDocument();
			return (status);
		}



		public new TransactionStatus Start()
		{
			TransactionStatus status = base.Start();
			if (status == TransactionStatus.Started)
				addAsActiveToDocument();
			return (status);
		}



		public new TransactionStatus Commit(FailureHandlingOptions options)
		{
			TransactionStatus status = base.Commit(options);
			// Deregistration runs whatever status the commit returns.
			removeFromDocument();
			return (status);
		}



		public new TransactionStatus Commit()
		{
			TransactionStatus status = base.Commit();
			removeFromDocument();
			return (status);
		}



		public new TransactionStatus RollBack(FailureHandlingOptions options)
		{
			TransactionStatus status = base.RollBack(options);
			removeFromDocument();
			return (status);
		}



		public new TransactionStatus RollBack()
		{
			TransactionStatus status = base.RollBack();
			removeFromDocument();
			return (status);
		}



		private void addAsActiveToDocument()
		{
			CRevDocument.get(m_doc).activeTransaction = this;
		}



		private void removeFromDocument()
		{
			CRevDocument revDoc = null;
			revDoc = CRevDocument.get(m_doc);
			// The active transaction is cleared only when its name equals this one's, so ending a
			// transaction with a different name leaves the active entry untouched.
			if (revDoc.activeTransaction != null && revDoc.activeTransaction.GetName() == GetName())
			{
				revDoc.activeTransaction = null;
			}
			GC.KeepAlive(this);
		}



		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The try/finally makes the base disposal run even if deregistration throws.
				try
				{
					onDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}



		protected Document m_doc;
	};



	/// <summary>
	/// Транзакция с обработкой ошибок при фиксации
	/// </summary>
	public partial class CRevCustomTransaction : CRevTransaction
	{
		public CRevCustomTransaction(CRevCommonFailPreprocessor failPreProcessor, Document doc, string name)
			: base(doc, name)
		{
			m_preProcessor = failPreProcessor;
			m_document = doc;
			silentMode = false;
			hideUnignorableErrors = false;
		}



		public CRevCustomTransaction(CRevCommonFailPreprocessor failPreProcessor, Document doc)
			: base(doc)
		{
			m_preProcessor = failPreProcessor;
			m_document = doc;
			silentMode = false;
			hideUnignorableErrors = false;
		}



		public new TransactionStatus Commit()
		{
			FailureHandlingOptions options = null;
			if (m_preProcessor != null)
			{
				// Failures from an earlier commit are cleared first, so failedElements reports
				// only this attempt.
				m_preProcessor.clearFailedElements();
				options = GetFailureHandlingOptions();
				if (hideUnignorableErrors == true)
					options.SetClearAfterRollback(true);
				options.SetFailuresPreprocessor(m_preProcessor);
				SetFailureHandlingOptions(options);
			}

			// base.Commit is CRevTransaction.Commit, so the transaction is also deregistered here.
			TransactionStatus status = base.Commit();
			if (status == TransactionStatus.RolledBack && !silentMode && m_preProcessor != null)
			{
				promptFailingElements(m_preProcessor.failedElements());
			}
			GC.KeepAlive(this);
			return (status);
		}



		public bool silentMode
		{
			get
			{
				return (m_silentMode);
			}
			set
			{
				m_silentMode = value;
			}
		}



		public bool hideUnignorableErrors
		{
			get
			{
				return (m_hideUnignorableErrors);
			}
			set
			{
				m_hideUnignorableErrors = value;
			}
		}



		bool m_silentMode;
		bool m_hideUnignorableErrors;
		protected CRevCommonFailPreprocessor m_preProcessor;
		protected Document m_document;
	};



	/// <summary>
	/// Транзакция с обработкой ошибок также при откате
	/// </summary>
	public class CRevCustomTransactionAlsoRollback : CRevCustomTransaction
	{
		public CRevCustomTransactionAlsoRollback(CRevCommonFailPreprocessor failPreProcessor, Document doc, string name)
			: base(failPreProcessor, doc, name)
		{
		}



		public CRevCustomTransactionAlsoRollback(CRevCommonFailPreprocessor failPreProcessor, Document doc)
			: base(failPreProcessor, doc)
		{
		}



		public new TransactionStatus RollBack()
		{
			FailureHandlingOptions options = null;
			if (m_preProcessor != null)
			{
				m_preProcessor.clearFailedElements();
				options = GetFailureHandlingOptions();
				if (hideUnignorableErrors == true)
					options.SetClearAfterRollback(true);
				options.SetFailuresPreprocessor(m_preProcessor);
				SetFailureHandlingOptions(options);
			}

			// CRevCustomTransaction has no RollBack of its own, so this reaches
			// CRevTransaction.RollBack and deregisters the transaction; no failed elements are
			// reported on this path.
			TransactionStatus status = base.RollBack();
			return (status);
		}
	};
}
