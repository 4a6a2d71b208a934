using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Views;
using SelvaLin;

namespace Welvidor.BelviLix.Features1
{
	/// <summary>
	/// Opens the generic AHU dialog and turns its data into an instance of the AHU template family:
	/// a new unit is placed at a picked point, an edited one keeps its place.
	/// </summary>
	public class GAHUInterface
	{
		private const double MmPerFoot = 304.8;

		public GAHUInterface(string rfaTemplate, string excelTemplate, UIApplication uiApp)
		{
			_rfaTemplate = rfaTemplate;
			_excelTemplate = excelTemplate;
			_uiApp = uiApp;
			_uiDoc = uiApp.ActiveUIDocument;
			_doc = _uiDoc.Document;
		}

		/// <summary>
		/// Null when the dialog is cancelled or no family could be had; the caller rolls back then.
		/// </summary>
		public FamilyInstance runCommand()
		{
			GenericAHUV window = new GenericAHUV();
			GenericAHUVM vm = new GenericAHUVM(new GenericAHUData(), _excelTemplate, _uiDoc, window);
			window.DataContext = vm;
			if (window.ShowDialog() != true)
				return null;

			GenericAHUData data = vm.GetGenericAHUData();
			FamilyInstance instance = data.RevitID > 0 ? _doc.GetElement(new ElementId(data.RevitID)) as FamilyInstance : null;

			using (Transaction t = new Transaction(_doc, "Generic AHU"))
			{
				t.Start();
				if (instance == null)
				{
					FamilySymbol symbol = templateSymbol();
					if (symbol == null)
					{
						t.RollBack();
						return null;
					}
					if (!symbol.IsActive)
						symbol.Activate();
					XYZ point = _uiDoc.Selection.PickPoint(data.UnitName);
					instance = _doc.Create.NewFamilyInstance(point, symbol, _uiDoc.ActiveView.GenLevel, StructuralType.NonStructural);
				}

				setLength(instance, GAHUPredefined.AHULengthStr, data.Length);
				setLength(instance, GAHUPredefined.AHUWidthStr, data.Width);
				setLength(instance, GAHUPredefined.AHUHeightStr, data.Height);
				data.RevitID = instance.Id.IntegerValue;
				GAHUDataUtility.SaveGenericAHUData(instance, data);
				t.Commit();
			}
			return instance;
		}

		/// <summary>
		/// The template's family, taken from the document when a family of that name is loaded
		/// already, else loaded from the file.
		/// </summary>
		private FamilySymbol templateSymbol()
		{
			string familyName = Path.GetFileNameWithoutExtension(_rfaTemplate);
			Family family = new FilteredElementCollector(_doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
			if (family == null && !_doc.LoadFamily(_rfaTemplate, out family))
				return null;
			ElementId symbolId = family.GetFamilySymbolIds().FirstOrDefault();
			return symbolId == null ? null : _doc.GetElement(symbolId) as FamilySymbol;
		}

		private static void setLength(FamilyInstance instance, string paramName, int millimetres)
		{
			Parameter param = instance.LookupParameter(paramName);
			if (param != null && !param.IsReadOnly)
				param.Set(millimetres / MmPerFoot);
		}

		private string _rfaTemplate;
		private string _excelTemplate;
		private UIApplication _uiApp;
		private UIDocument _uiDoc;
		private Document _doc;
	}
}
