/*
 * Builds duct models from XML and runs PluginInit.Init so that ModifyInterfaceManager supplies the
 * segment connect tool. The tool then classifies a pair of ducts and connects them using that
 * style. The first test gives the duct type an elbow routing rule in its own transaction before
 * Init, then checks for one elbow of that symbol linked to both ducts. The theory runs a
 * rectangular-and-round pair in both orders and checks which fitting symbol is absent and that the
 * first duct's type is left with no transition rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Features1;
using Welvidor.BelviLix.Modify;
using Xunit;

namespace BelviLix.Tests;

// The segment connect tool (Welvidor.BelviLix.Modify), which PluginInit (run by every command) hands to
// ModifyInterfaceManager, over ducts.
[Collection("RevitHost start")]
public class SegmentConnectTests
{
	/// <summary>
	/// Returns the UIDocument because PluginInit.Init takes its Application.
	/// </summary>
	private static UIDocument Open(string model)
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "segment-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
	}

	/// <summary>
	/// Duct 1002 runs along x from 1 to 14, and duct 1004 along y from (15,1) to (15,10), both at z
	/// 9. Their lines meet at (15,0,9), a right-angle corner with a gap of 1 on each side. Each
	/// connector's radius, 0.328, is half the 0.656 diameter.
	/// </summary>
	private const string Ducts = "<Element id='311' class='Level' name='Level 1' elevation='0'/>"
		+ "<Element id='520' class='Family' category='OST_DuctFitting' name='Round Elbow'/>"
		+ "<Element id='521' class='FamilySymbol' category='OST_DuctFitting' family='520' name='Standard' partType='Elbow'/>"
		+ "<Element id='600' class='DuctType' name='Round Duct' familyName='Round Duct'/>"
		+ "<Element id='1002' class='Duct' type='600' level='311' name='Round Duct'><Location start='1,0,9' end='14,0,9'/>"
		+ "<Parameter builtIn='RBS_CURVE_DIAMETER_PARAM' name='Diameter' type='Double'>0.656</Parameter>"
		+ "<Connector id='0' domain='DomainHvac' origin='1,0,9' direction='-1,0,0' shape='Round' radius='0.328'/>"
		+ "<Connector id='1' domain='DomainHvac' origin='14,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
		+ "<Element id='1004' class='Duct' type='600' level='311' name='Round Duct'><Location start='15,1,9' end='15,10,9'/>"
		+ "<Parameter builtIn='RBS_CURVE_DIAMETER_PARAM' name='Diameter' type='Double'>0.656</Parameter>"
		+ "<Connector id='0' domain='DomainHvac' origin='15,1,9' direction='0,-1,0' shape='Round' radius='0.328'/>"
		+ "<Connector id='1' domain='DomainHvac' origin='15,10,9' direction='0,1,0' shape='Round' radius='0.328'/></Element>";

	// Two ducts whose lines meet at a corner are told apart as an elbow layout and joined with the
	// elbow their duct type routes with, connected to both.
	[Fact]
	public void SegmentConnectJoinsTwoDuctsWithAnElbow()
	{
		UIDocument uidoc = Open("<Model title='Connect'>" + Ducts + "</Model>");
		Document doc = uidoc.Document;
		using (Transaction t = new Transaction(doc, "routing"))
		{
			// The rule is added in a transaction of its own because it changes the model. It makes
			// symbol 521 an elbow choice for duct type 600.
			t.Start();
			((MEPCurveType)doc.GetElement(new ElementId(600L))).RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Elbows, new RoutingPreferenceRule(new ElementId(521L), "Elbow"));
			t.Commit();
		}
		// Init must run before GetInstance().SegmentConnect is read.
		Assert.True(PluginInit.Init(uidoc.Application));
		SegmentConnectInterfaceUtils connect = ModifyInterfaceManager.GetInstance().SegmentConnect;
		var ducts = new List<Element> { doc.GetElement(new ElementId(1002L)), doc.GetElement(new ElementId(1004L)) };

		// Classification and connection are separate calls; the style returned here is passed back
		// into the connection.
		ConnectStyle style = connect.checkSegmentConnectStyle(ducts);
		Assert.Equal(ConnectStyle.TwoCoplaneElbow, style);
		Assert.Equal(ConnectState.Successful, connect.connectMainSegmentsInternal(style, ducts, 90, false, 45, new global::BelviLix.Modify.UI.BelviLixFittings()));

		// The model had no family instances before, so Single shows that exactly one fitting was
		// made.
		FamilyInstance elbow = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
		Assert.Equal(new ElementId(521L), elbow.GetTypeId());
		// Collects the owner of every connector that any elbow connector is linked to.
		var joined = elbow.MEPModel.ConnectorManager.Connectors.Cast<Connector>().SelectMany(c => c.AllRefs.Cast<Connector>()).Select(c => c.Owner.Id).ToList();
		Assert.Contains(new ElementId(1002L), joined);
		Assert.Contains(new ElementId(1004L), joined);
	}

	/// <summary>
	/// Builds one end connector at the given x on the line y 0, z 9. It is either rectangular, 1 by
	/// 0.5, or round with radius 0.328, and faces along the given x direction.
	/// </summary>
	private static string DuctEnd(string id, string x, bool rectangular, string direction) => "<Connector id='" + id + "' domain='DomainHvac' origin='" + x + ",0,9' direction='" + direction + ",0,0' "
		+ (rectangular ? "shape='Rectangular' width='1' height='0.5'/>" : "shape='Round' radius='0.328'/>");

	// A rectangular duct and a round one in line are joined with a transition, not with the
	// round reducer the option forces between round ducts; the routing rules put on the first duct's
	// type for the connection are all taken off again.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RectangularAndRoundDuctsGetATransitionAndTheTypeKeepsItsRules(bool firstRectangular)
	{
		// Duct 1002 spans x 1..10 and duct 1004 spans x 12..20 on one line, so their ends face
		// each other across a gap of 2. firstRectangular picks which duct is rectangular. Each of
		// the three transition symbols (531, 541, 551) sits in its own family.
		UIDocument uidoc = Open("<Model title='Transition'><Element id='311' class='Level' name='Level 1' elevation='0'/>"
			+ "<Element id='530' class='Family' category='OST_DuctFitting' name='DuctRectAndRoundReducerName'/>"
			+ "<Element id='531' class='FamilySymbol' category='OST_DuctFitting' family='530' name='Standard' partType='Transition'/>"
			+ "<Element id='540' class='Family' category='OST_DuctFitting' name='DuctRectEccentricReducerName'/>"
			+ "<Element id='541' class='FamilySymbol' category='OST_DuctFitting' family='540' name='Standard' partType='Transition'/>"
			+ "<Element id='550' class='Family' category='OST_DuctFitting' name='DuctRoundEccentricReducerName'/>"
			+ "<Element id='551' class='FamilySymbol' category='OST_DuctFitting' family='550' name='Standard' partType='Transition'/>"
			+ "<Element id='600' class='DuctType' name='First Duct' familyName='First Duct'/><Element id='601' class='DuctType' name='Second Duct' familyName='Second Duct'/>"
			+ "<Element id='1002' class='Duct' type='600' level='311'><Location start='1,0,9' end='10,0,9'/>" + DuctEnd("0", "1", firstRectangular, "-1") + DuctEnd("1", "10", firstRectangular, "1") + "</Element>"
			+ "<Element id='1004' class='Duct' type='601' level='311'><Location start='12,0,9' end='20,0,9'/>" + DuctEnd("0", "12", !firstRectangular, "-1") + DuctEnd("1", "20", !firstRectangular, "1") + "</Element></Model>");
		Document doc = uidoc.Document;
		Assert.True(PluginInit.Init(uidoc.Application));
		SegmentConnectInterfaceUtils connect = ModifyInterfaceManager.GetInstance().SegmentConnect;
		var ducts = new List<Element> { doc.GetElement(new ElementId(1002L)), doc.GetElement(new ElementId(1004L)) };
		// Both reducer options are switched on, the round one too, to show that it is not used for
		// a mixed pair.
		var fittings = new global::BelviLix.Modify.UI.BelviLixFittings { IsCheckDuctReducer = true, IsCheckRoundDuctReducer = true };

		// In line with each other, the pair is classed TwoParallelConcentric whichever duct is
		// rectangular.
		Assert.Equal(ConnectStyle.TwoParallelConcentric, connect.checkSegmentConnectStyle(ducts));
		Assert.Equal(ConnectState.Successful, connect.connectMainSegmentsInternal(ConnectStyle.TwoParallelConcentric, ducts, 90, false, 45, fittings));

		// Only the round eccentric reducer, 551, is ruled out; the test does not name the
		// transition that is used.
		Assert.DoesNotContain(new ElementId(551L), new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Select(e => e.GetTypeId()));
		// Only the rules of the first duct's type, 600, are checked.
		RoutingPreferenceManager rules = ((MEPCurveType)doc.GetElement(new ElementId(600L))).RoutingPreferenceManager;
		// Type 600 began with no rules, so zero in both transition groups means every rule added
		// for the connection was removed.
		Assert.Equal(0, rules.GetNumberOfRules(RoutingPreferenceRuleGroupType.Transitions));
		Assert.Equal(0, rules.GetNumberOfRules(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound));
	}
}
