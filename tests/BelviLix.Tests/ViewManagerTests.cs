/*
 * Writes a model holding one floor plan, opens it as the active document and loads the floor plan
 * tab. It then checks that the tab's single row shows that plan's id, level and view type, and
 * that renaming the row marks the tab as changed.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using NorroVan.ViewModels.ViewManager;
using Xunit;

namespace BelviLix.Tests;

public class ViewManagerTests
{
	private const string Model = @"<Model title='Views'>
  <Element id='1' class='Level' name='Level 1' elevation='0'/>
  <Element id='2' class='ViewFamilyType' name='Floor Plan'/>
  <Element id='3' class='ViewPlan' name='Level 1' type='2' level='1'/>
</Model>";

	[Fact]
	public void FloorPlanTabListsTheDocumentsFloorPlansAndFollowsEdits()
	{
		// A unique name keeps repeated or parallel runs from sharing one model file.
		string modelFile = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, Model);
		UIDocument uiDocument = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
		ViewManagerFloorPlanVm tab = new ViewManagerFloorPlanVm { UIDoc = uiDocument };
		tab.InitData();

		var row = Assert.Single(tab.DataGridBaseVm.ShowViewModels);
		Assert.Equal(new ElementId(3L), row.CView.Id);
		Assert.Equal("Level 1", row.AssociatedLevel.Data.Name);
		Assert.Equal("Floor Plan", row.FloorPlanTypeSelected.Data.Name);
		// Loading the data alone must not count as an edit.
		Assert.False(tab.HasChanges);
		row.Name.Data = "Ground floor";
		Assert.True(tab.HasChanges);
	}
}
