/*
 * Builds a temporary model whose selection mixes one power circuit with a level, then checks that
 * the circuit properties dialog data reports no preselected circuits on two reads in a row.
 */
using System;
using System.IO;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// The circuit properties dialog's data: the circuits the user's selection preselects.
public class CircuitPropertiesTests
{
	// A circuit selected together with a level is no preselection, however often it is read.
	[Fact]
	public void CircuitWithAnotherElementPreselectsNothingOnEveryRead()
	{
		// A GUID in the temp file name gives each run its own model file.
		string modelFile = Path.Combine(Path.GetTempPath(), "circuits-" + Guid.NewGuid().ToString("N") + ".xml");
		// Circuit 700 is fed from panel P1; the Selection lists circuit 700 and level 311, and the
		// active view is the power plan 401.
		File.WriteAllText(modelFile, @"<Model title='Circuits'>
  <Element id='311' class='Level' name='Level 1' elevation='0'/>
  <Element id='401' class='ViewPlan' name='Level 1 - Power' level='311' viewType='FloorPlan'/>
  <Element id='500' class='Family' category='OST_ElectricalEquipment' name='Panel'/>
  <Element id='501' class='FamilySymbol' category='OST_ElectricalEquipment' family='500' name='Panel 24'/>
  <Element id='1001' class='FamilyInstance' type='501' name='P1'><Location point='0,0,0'/></Element>
  <Element id='700' class='ElectricalSystem' name='1' systemType='PowerCircuit' baseEquipment='1001'/>
  <Selection ids='700 311'/><ActiveView id='401'/></Model>");
		UIDocument uiDocument = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
		CRevSetCircuitPropertiesDialogData data = new CRevSetCircuitPropertiesDialogData { document = uiDocument.Document, uiDocument = uiDocument };

		Assert.Null(data.preSelectedCircuits);
		// Reading a second time checks that a later read returns null as well, not only the first
		// one.
		Assert.Null(data.preSelectedCircuits);
	}
}
