using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// The repair of a main piece that a new tee or tap has turned around (CRevCurveElement's tee
// branch, the tap-to-tee change and the pipe connection run it on the pieces they touch).
[Collection("RevitHost start")]
public class TeeBranchTests
{
	// A duct turned around between a tap and an elbow: the end at the elbow is kept and the tap is
	// the element detached.
	[Fact]
	public void TurnedPieceKeepsTheFittingAndDetachesTheTap()
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "tee-branch-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, "<Model title='Turned'><Element id='311' class='Level' name='Level 1' elevation='0'/>"
			+ "<Element id='510' class='Family' category='OST_DuctFitting' name='Tap'><Parameter builtIn='FAMILY_CONTENT_PART_TYPE' name='Part Type' type='Integer'>11</Parameter></Element>"
			+ "<Element id='511' class='FamilySymbol' category='OST_DuctFitting' family='510' name='Standard' partType='TapPerpendicular'/>"
			+ "<Element id='520' class='Family' category='OST_DuctFitting' name='Round Elbow'/>"
			+ "<Element id='521' class='FamilySymbol' category='OST_DuctFitting' family='520' name='Standard' partType='Elbow'/>"
			+ "<Element id='600' class='DuctType' name='Round Duct' familyName='Round Duct'/>"
			+ "<Element id='1001' class='FamilyInstance' type='511'><Location point='10,0,9'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='10,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='1002' class='Duct' type='600' level='311'><Location start='0,0,9' end='10,0,9'/>"
			+ "<Connector id='0' domain='DomainHvac' origin='0,0,9' direction='-1,0,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='10,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='1003' class='FamilyInstance' type='521'><Location point='0,0,9'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='0,0,9' direction='-1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "<Connection from='1002:0' to='1001:1'/><Connection from='1002:1' to='1003:1'/></Model>");
		Document doc = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
		CRevCurveElement duct = new CRevCurveElement(doc.GetElement(new ElementId(1002L)));

		Element detached = duct.fixModifiedOppositeDirection();

		Assert.Equal(new ElementId(1001L), detached.Id);
		Assert.True(duct.endConnectors.connectorAt(1).connector.IsConnectedTo(((FamilyInstance)doc.GetElement(new ElementId(1003L))).MEPModel.ConnectorManager.Lookup(1)));
	}
}
