using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Common.Element
{
	/// <summary>
	/// Class that observes that custom built elements are still in document that they were created
	/// </summary>
	public class TemporaryElementObserver
	{
		/// <summary>
		/// Maps a unique id to whether a committed transaction has added that element matching the
		/// filter.
		/// </summary>
		private Dictionary<string, bool> elementsDict;
		private ElementFilter elementFilter;
		private string transactioName;

		/// <summary>
		/// Create a new observer
		/// </summary>
		/// <param name="app">Application whose documents are observed</param>
		/// <param name="filter">Element filter to verify if some element has used</param>
		/// <param name="allowDeleteInSaving">If true is given then all unused temporary elements
		/// are deleted on time when document is going to be synchronized or document is saved.
		/// </param>
		/// <param name="deleteTransactionName">Transaction name that is used when temporary
		/// elements are deleted.</param>
		public TemporaryElementObserver(Autodesk.Revit.ApplicationServices.Application app, ElementFilter filter, bool allowDeleteInSaving, string deleteTransactionName)
		{
			if(app == null)
			{
				throw new ArgumentNullException(nameof(app));
			}

			if(filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			// Handlers stay attached to the application for the observer's lifetime; nothing here
			// detaches them.
			app.DocumentChanged += Application_DocumentChanged;
			if(allowDeleteInSaving)
			{
				app.DocumentSaving += App_DocumentSaving;
				app.DocumentSavingAs += App_DocumentSavingAs;
				app.DocumentSynchronizingWithCentral += App_DocumentSynchronizingWithCentral;
			}
			transactioName = deleteTransactionName;

			elementsDict = new Dictionary<string, bool>();
			elementFilter = filter;
		}

		/// <summary>
		/// Add an element to observation list
		/// </summary>
		/// <param name="uniqueId">Element's unique id</param>
		public void Add(string uniqueId)
		{
			// Throws if the unique id is already observed; new entries start as false.
			elementsDict.Add(uniqueId, false);
		}

		public List<string> ValidTemporaryElements()
		{
			var validElements = elementsDict.Where(pair => pair.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
			return validElements.Keys.ToList();
		}

		/// <summary>
		/// Removes all unused temporary elements
		/// </summary>
		public void RemoveTemporaryElements(Document doc, bool useTransaction)
		{
			List<ElementId> idList = new List<ElementId>();

			// Only entries marked true are deleted, and only those the user may edit.
			foreach(var uid in ValidTemporaryElements())
			{
				var elem = doc.GetElement(uid);
				if (elem != null)
				{
					var eId = elem.Id;

					if(ElementBase.PermissionToEditElement(doc, eId))
					{
						idList.Add(eId);
					}
				}
			}

			// No transaction is opened when nothing is to be deleted.
			if(idList.Count > 0)
			{
				// When useTransaction is false, the caller must already have a transaction open
				// for Delete to succeed.
				Transaction tran = new Transaction(doc);
				if(useTransaction)
				{
					tran.Start(transactioName);
				}

				doc.Delete(idList);

				if(useTransaction)
				{
					tran.Commit();
				}
			}
		}

		private void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
		{
			ICollection<ElementId> idList = null;
			bool isAdded = false;

			// Only committed transactions are considered, so undo and redo leave the flags
			// unchanged.
			if(e.Operation != UndoOperation.TransactionUndone && e.Operation == UndoOperation.TransactionCommitted)
			{
				idList = e.GetAddedElementIds(elementFilter);
				isAdded = true;
			}

			if(idList != null)
			{
				var doc = e.GetDocument();

				foreach(var id in idList)
				{
					var elem = doc.GetElement(id);
					if(elem != null)
					{
						// Ids that were never added through Add are ignored.
						if (elementsDict.ContainsKey(elem.UniqueId))
						{
							elementsDict[elem.UniqueId] = isAdded;
						}
					}
				}
			}
		}

		/// <summary>
		/// Saving, Save As and synchronization all delete unused temporary elements from project
		/// documents inside their own transaction.
		/// </summary>
		private void App_DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
		{
			if(e.Document.IsFamilyDocument)
			{
				// Skip this step for family document(s)!
				return;
			}

			RemoveTemporaryElements(e.Document, true);
		}

		private void App_DocumentSavingAs(object sender, DocumentSavingAsEventArgs e)
		{
			if(e.Document.IsFamilyDocument)
			{
				// Skip this step for family document(s)!
				return;
			}

			RemoveTemporaryElements(e.Document, true);
		}

		private void App_DocumentSaving(object sender, DocumentSavingEventArgs e)
		{
			if (e.Document.IsFamilyDocument)
			{
				// Skip this step for family document(s)!
				return;
			}

			RemoveTemporaryElements(e.Document, true);
		}
	}
}
