using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.Views.ViewManager;

namespace Welvidor.BelviLix.Features1
{
	/// <summary>
	/// Opens the view manager window on the active document, with the folder its settings are read
	/// from.
	/// </summary>
	public class ViewManagerInterface
	{
		public ViewManagerInterface(string viewConfigPath, UIApplication uiApp)
		{
			_viewConfigPath = viewConfigPath;
			_uiApp = uiApp;
			_uiDoc = uiApp.ActiveUIDocument;
		}

		public bool runCommand()
		{
			WinViewManagerMain window = new WinViewManagerMain();
			return window.ShowDialog() == true;
		}

		private string _viewConfigPath;
		private UIApplication _uiApp;
		private UIDocument _uiDoc;
	}
}
