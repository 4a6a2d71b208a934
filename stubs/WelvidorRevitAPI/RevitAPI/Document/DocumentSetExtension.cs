// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Document): runs one job in every document of a set.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Document;
using Document = Autodesk.Revit.DB.Document;

public static partial class DocumentSetExtension
{
	/// <summary>Runs the job in every document, each in a transaction of the given name when one is given
	/// (committed when the job succeeds, rolled back otherwise). True when it succeeded everywhere.</summary>
	public static bool Execute(this DocumentSet documents, Func<Document, bool> job, string transactionText = null)
	{
		bool ok = true;
		foreach (Document doc in documents)
			ok &= run(doc, d => job(d), transactionText);
		return ok;
	}

	public static bool Execute<T>(this DocumentSet documents, Func<Document, T, bool> job, T progress, string transactionText = null)
	{
		bool ok = true;
		foreach (Document doc in documents)
			ok &= run(doc, d => job(d, progress), transactionText);
		return ok;
	}

	/// <summary>Runs the job document by document and stops at the first that fails. True when none failed.</summary>
	public static bool ExecuteUntil<T>(this DocumentSet documents, Func<Document, T, bool> job, T progress, string transactionText = null)
	{
		foreach (Document doc in documents)
		{
			if (!run(doc, d => job(d, progress), transactionText))
				return false;
		}
		return true;
	}

	private static bool run(Document doc, Func<Document, bool> job, string transactionText)
	{
		if (string.IsNullOrEmpty(transactionText) || doc.IsModifiable)
			return job(doc);
		using (Transaction t = new Transaction(doc, transactionText))
		{
			t.Start();
			bool ok = job(doc);
			if (ok)
				t.Commit();
			else
				t.RollBack();
			return ok;
		}
	}
}
