/*
 * Places a product at a selected void. It matches the product rows to the voids by unique id and
 * the family info to a family symbol by name, then checks the placed instance's type and location.
 * It also drives the document source form without showing it.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using DalneNex.Connect.Common;
using DalneNex.Connect.Revit.ELTEZA;
using Newtonsoft.Json;
using Xunit;

namespace BelviLix.Tests;

[Collection("RevitHost start")]
public class EltezaInsertTests
{
	/// <summary>
	/// The void instance carries the unique id used by the product row and is the only selected
	/// element, so FromSelection yields exactly that void. The symbol's name matches
	/// FamilyInfo.Name.
	/// </summary>
	private const string Model = @"<Model title='Voids'>
  <Element id='10' class='Family' name='ELTEZA_Circular' category='OST_GenericModel'/>
  <Element id='11' class='FamilySymbol' name='ELTEZA - Circular' family='10' category='OST_GenericModel'/>
  <Element id='20' class='FamilyInstance' name='Void' uniqueId='void-1' category='OST_GenericModel'><Location point='3,4,5'/></Element>
  <Selection ids='20'/>
</Model>";

	[Fact]
	public void ProductIsPlacedAtTheSelectedVoid()
	{
		// Starting the host first fills MCCApp.AllSettings, whose ElementKey is passed to
		// AddProducts.
		new RevitHost.Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelviLix.addin"), new StringWriter()).Start();
		string modelFile = Path.Combine(Path.GetTempPath(), "cjobs-voids-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, Model);
		UIDocument uiDocument = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
		ProvisionProducts products = JsonConvert.DeserializeObject<ProvisionProducts>("[{'UniqueId':'void-1','FamilyType':'Round','ProductCode':'EZ-CIRC-100','ProductDetail':'EI 60'}]");
		products.FamilyInfo.Add(new FamilyInfo { FilePath = "ELTEZA_Circular.rfa", Name = "ELTEZA - Circular", Type = BelviLix.Plugins.Models.Provision.FamilyType.Round });

		bool inserted = new RevitProvisionProductsService(uiDocument, products, new() { "void-1" })
			.AddProducts(ProvisionForVoids.FromSelection(uiDocument), MCCApp.AllSettings.ElementKey, out int count, out string detail);

		Assert.True(inserted);
		Assert.Equal(1, count);
		Assert.Equal("EI 60", detail);
		// The only instance other than the void (id 20) must be the new product.
		FamilyInstance placed = new FilteredElementCollector(uiDocument.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Id.Value != 20);
		Assert.Equal("ELTEZA - Circular", placed.Symbol.Name);
		// The product takes the void's location point (3,4,5).
		Assert.True(((LocationPoint)placed.Location).Point.IsAlmostEqualTo(new XYZ(3, 4, 5)));
	}

	/// <summary>
	/// Ticking the linked radio button alone switches DocumentSelection to Linked and enables OK;
	/// the form is never displayed.
	/// </summary>
	[Fact]
	public void LinkedDocumentSourceCanBeChosen()
	{
		using DocumentSelectionForm form = new DocumentSelectionForm("ELTEZA", true);

		((System.Windows.Forms.RadioButton)form.Controls.Find("linkedRevitDocRadioButton", true).Single()).Checked = true;

		Assert.Equal(DocumentSelection.Linked, form.DocumentSelection);
		Assert.True(form.Controls.Find("okButton", true).Single().Enabled);
	}
}
