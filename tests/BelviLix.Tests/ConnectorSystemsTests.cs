using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// CRevUtil.askConnectorSystems: the systems of an element's connectors, one pick per system classification.
public class ConnectorSystemsTests
{
	// Two connectors of one classification, only one of them in a system: that system is listed once.
	[Fact]
	public void SystemOfAClassificationIsListedOnce()
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "conn-sys-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, @"<Model title='Systems'>
  <Element id='510' class='Family' category='OST_DuctTerminal' name='Diffuser'/>
  <Element id='511' class='FamilySymbol' category='OST_DuctTerminal' family='510' name='600x600'/>
  <Element id='700' class='MechanicalSystem' name='Air 1'/>
  <Element id='1001' class='FamilyInstance' type='511' name='600x600'><Location point='0,0,9'/>
    <Connector id='1' domain='DomainHvac' origin='0,0,9' direction='0,0,1' shape='Round' radius='0.3' system='700'/>
    <Connector id='2' domain='DomainHvac' origin='1,0,9' direction='0,0,1' shape='Round' radius='0.3'/></Element></Model>");
		Document document = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
		var instance = (FamilyInstance)document.GetElement(new ElementId(1001L));

		Assert.Single(CRevUtil.askConnectorSystems(new CRevConnectorSet(instance.MEPModel.ConnectorManager.Connectors), false));
	}
}
