using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Views.ViewManager;
using NorroVan.ViewModels.ViewManager;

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
			// The window's tabs are the view manager's view models, made as the project wizard makes its own.
			ProjectWizardVm mainVm = new ProjectWizardVm();
			NorroVan.Utils.ExternalEventHelper exEventHelper = new NorroVan.Utils.ExternalEventHelper(_uiApp);
			foreach (var vm in typeof(ViewManagerBaseVm).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ViewManagerBaseVm)) && !t.IsAbstract))
			{
				var exInfo = vm.GetCustomAttribute<ViewManagerAtrribute>();
				if (exInfo != null)
				{
					var w = (ViewManagerBaseVm)System.Activator.CreateInstance(vm);
					w.UIDoc = _uiDoc;
					w.IsApplyButtonVisibile = exInfo.IsApplyButtonVisibile ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
					w.ExternalEventHelper = exEventHelper;
					w.InitData();
					mainVm.Datas.Add(new MainInfo() { ExtraInfo = exInfo, BaseVm = w, CanChangePredicate = mainVm.IsCanChange });
				}
			}
			mainVm.Datas = mainVm.Datas.OrderBy(t => t.ExtraInfo.Order).ToList();
			WinViewManagerMain window = new WinViewManagerMain();
			window.DataContext = mainVm;
			return window.ShowDialog() == true;
		}

		private string _viewConfigPath;
		private UIApplication _uiApp;
		private UIDocument _uiDoc;
	}
}
