/*
 * Opens the project wizard for the active document and closes its window when the user leaves that
 * document. The constructor captures the application, the active UI document and its document, and
 * subscribes to document closing and view activation. runCommand then builds the director and runs
 * it with an external event helper. Each handler closes the director's window and then
 * unsubscribes itself.
 */
using System;

namespace Welvidor.BelviLix.Features1
{
	public class ProjectWizardInterface
	{
		public ProjectWizardInterface(Autodesk.Revit.UI.UIApplication uiApp)
		{
			_uiApp = uiApp;
			_uiDoc = uiApp.ActiveUIDocument;
			_doc = _uiDoc.Document;
			_uiDoc.Document.DocumentClosing += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(OnDocumentClosing);
			uiApp.ViewActivated += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(OnViewActivated);
		}

		public static void ChangedDataBase(string filePath)
		{
		}

		// run the command dialog
		public bool runCommand() { return showUI(); }

		private bool showUI()
		{
			_director = new global::BelviLix.Plugins.Features1.UI.ProjectWizardDirector(_uiDoc);
			NorroVan.Utils.ExternalEventHelper exEventHelper = new NorroVan.Utils.ExternalEventHelper(_uiApp);
			_director.Execute(exEventHelper);

			return true;
		}
		private void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
		{
			// Documents are compared by GetHashCode, so activating another view of the same
			// document leaves the window open.
			if (e.Document.GetHashCode() != _doc.GetHashCode())
			{
				_director.CloseWindow();
				// A new delegate for the same instance method equals the subscribed one, so this
				// removal detaches the original handler.
				_uiApp.ViewActivated -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(OnViewActivated);
			}
		}
		private void OnDocumentClosing(object sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs e)
		{
			_director.CloseWindow();
			_uiDoc.Document.DocumentClosing -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(OnDocumentClosing);
		}

		private Autodesk.Revit.UI.UIApplication _uiApp;
		private Autodesk.Revit.UI.UIDocument _uiDoc;
		private Autodesk.Revit.DB.Document _doc;
		private global::BelviLix.Plugins.Features1.UI.ProjectWizardDirector _director;
	}
}
