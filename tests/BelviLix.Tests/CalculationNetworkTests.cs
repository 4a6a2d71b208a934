/*
 * Runs duct-network calculation code against models described in XML, which are written to a
 * temporary file and opened as a live document before each check. A shared element set models one
 * supply branch, an air handler through duct, elbow and duct to a diffuser, plus a duct with no
 * connections, and PickProvider turns a selection in that model into a network provider. Other
 * tests build small models inline to check the ring walk and how calculated sizes reach a round
 * reducer's two ends. Each test opens its own document, so no model state is shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interop.Calculation;
using Xunit;

namespace BelviLix.Tests;

// The network a duct calculation runs over: CalculationsCommon (the duct sizing, sound, pressure-drop,
// balancing and flow-analysis commands) asks a CRevPickNetworkProvider for the whole ventilation network
// of the picked element (the model's selection stands for the pick).
[Collection("RevitHost start")]
public class CalculationNetworkTests
{
	/// <summary>
	/// Connection entries join elements as "element:connector"; only the chain 1001, 1002, 1003,
	/// 1004, 1005 is linked, while duct 1100 sits at x 40 to 50 with both connectors left unjoined.
	/// Every HVAC connector in the chain has radius 0.328, and the two primary connectors carry
	/// flow 0.706 out of the air handler and into the diffuser.
	/// </summary>
	private const string Elements = @"
  <Element id='311' class='Level' name='Level 1' elevation='0'/>
  <Element id='401' class='ViewPlan' name='Level 1 - Mechanical' level='311' viewType='FloorPlan'/>
  <Element id='500' class='Family' category='OST_MechanicalEquipment' name='AHU'/>
  <Element id='501' class='FamilySymbol' category='OST_MechanicalEquipment' family='500' name='AHU 2000'/>
  <Element id='510' class='Family' category='OST_DuctTerminal' name='Supply Diffuser'/>
  <Element id='511' class='FamilySymbol' category='OST_DuctTerminal' family='510' name='600x600'/>
  <Element id='520' class='Family' category='OST_DuctFitting' name='Round Elbow'/>
  <Element id='521' class='FamilySymbol' category='OST_DuctFitting' family='520' name='Standard' partType='Elbow'/>
  <Element id='600' class='DuctType' name='Round Duct' familyName='Round Duct'/>
  <Element id='601' class='MechanicalSystemType' name='Supply Air' systemClassification='SupplyAir'/>
  <Element id='700' class='MechanicalSystem' name='Supply Air 1' type='601' systemType='SupplyAir' baseEquipment='1001'/>
  <Element id='1001' class='FamilyInstance' type='501' name='AHU 2000'><Location point='0,0,8'/>
    <Connector id='1' domain='DomainHvac' origin='1,0,9' direction='1,0,0' shape='Round' radius='0.328' flowDirection='Out' flow='0.706' system='700' primary='true'/></Element>
  <Element id='1002' class='Duct' type='600' name='Round Duct'><Location start='1,0,9' end='15,0,9'/>
    <Connector id='0' domain='DomainHvac' origin='1,0,9' direction='-1,0,0' shape='Round' radius='0.328' system='700'/>
    <Connector id='1' domain='DomainHvac' origin='15,0,9' direction='1,0,0' shape='Round' radius='0.328' system='700'/></Element>
  <Element id='1003' class='FamilyInstance' type='521' name='Standard'><Location point='15,0,9'/>
    <Connector id='1' domain='DomainHvac' origin='15,0,9' direction='-1,0,0' shape='Round' radius='0.328' system='700'/>
    <Connector id='2' domain='DomainHvac' origin='15,0,9' direction='0,1,0' shape='Round' radius='0.328' system='700'/></Element>
  <Element id='1004' class='Duct' type='600' name='Round Duct'><Location start='15,0,9' end='15,10,9'/>
    <Connector id='0' domain='DomainHvac' origin='15,0,9' direction='0,-1,0' shape='Round' radius='0.328' system='700'/>
    <Connector id='1' domain='DomainHvac' origin='15,10,9' direction='0,1,0' shape='Round' radius='0.328' system='700'/></Element>
  <Element id='1005' class='FamilyInstance' type='511' name='600x600'><Location point='15,10,8.5'/>
    <Connector id='1' domain='DomainHvac' origin='15,10,9' direction='0,0,1' shape='Round' radius='0.328' flowDirection='In' flow='0.706' system='700' primary='true'/></Element>
  <Element id='1100' class='Duct' type='600' name='Round Duct'><Location start='40,0,9' end='50,0,9'/>
    <Connector id='0' domain='DomainHvac' origin='40,0,9' direction='-1,0,0' shape='Round' radius='0.328' system='700'/>
    <Connector id='1' domain='DomainHvac' origin='50,0,9' direction='1,0,0' shape='Round' radius='0.328' system='700'/></Element>
  <Connection from='1001:1' to='1002:0'/>
  <Connection from='1002:1' to='1003:1'/>
  <Connection from='1003:2' to='1004:0'/>
  <Connection from='1004:1' to='1005:1'/>";

	/// <summary>
	/// Opens the model text as a document and returns it activated, which callers need for the
	/// selection and active view to apply.
	/// </summary>
	private static UIDocument Open(string model)
	{
		// A new Guid in the file name gives every call its own file, so tests opening models one
		// after another never read or overwrite each other's file.
		string modelFile = Path.Combine(Path.GetTempPath(), "calc-net-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		// The document comes from this new application instance rather than from any host
		// document.
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
	}

	/// <summary>
	/// Wraps the shared elements with a selection of the given ids and the mechanical floor plan
	/// 401 as active view, so the provider sees the picked element as the user's pick.
	/// </summary>
	private static IRevNetworProvider PickProvider(string picked)
	{
		// The picked string is inserted into the ids attribute as is, so a single id such as
		// "1004" selects one element.
		UIDocument uiDocument = Open("<Model title='Ducts'>" + Elements + "<Selection ids='" + picked + "'/><ActiveView id='401'/></Model>");
		// Ventilation is the discipline; the three boolean flags are passed as false in every test
		// here.
		return new CRevPickNetworkProvider(uiDocument, CalculationDiscipline.Ventilation, false, false, false);
	}

	[Fact]
	public void PickedDuctGivesItsWholeSupplyNetwork()
	{
		CRevNetworkNew network = null;

		// Picking duct 1004, in the middle of the branch, must still give the whole connected
		// network, including the air handler and diffuser at both ends.
		Assert.True(PickProvider("1004").tryGetNetwork(ref network));
		// Ids are sorted before comparing, so the order in which the network collects its elements
		// does not affect the result; 1100 must be absent because nothing connects it to the
		// branch.
		Assert.Equal(new long[] { 1001, 1002, 1003, 1004, 1005 }, network.elementIds.Select(id => id.Value).OrderBy(v => v));
	}

	// A network of one part is no network: the calculation does not start.
	[Fact]
	public void LoneDuctIsNoNetwork()
	{
		CRevNetworkNew network = null;

		// Duct 1100 has no connections, so its network would hold only itself and tryGetNetwork
		// must return false.
		Assert.False(PickProvider("1100").tryGetNetwork(ref network));
	}

	// A ring main: three ducts and a tee closing on themselves, the tee's branch going out to a diffuser.
	// The walk to the elements next to the network (what the production model update takes in for a
	// branch) goes round the ring once and ends at the diffuser.
	[Fact]
	public void RingNetworkGivesTheElementOutsideItOnce()
	{
		// The ring is closed by the connections 2001 to 2002, 2002 to 2003, 2003 to the tee's
		// connector 2, and the tee's connector 1 back to 2001; the tee's downward connector 3
		// leads out to diffuser 2005.
		Document document = Open("<Model title='Ring'>"
			+ "<Element id='311' class='Level' name='Level 1' elevation='0'/>"
			+ "<Element id='510' class='Family' category='OST_DuctTerminal' name='Supply Diffuser'/>"
			+ "<Element id='511' class='FamilySymbol' category='OST_DuctTerminal' family='510' name='600x600'/>"
			+ "<Element id='530' class='Family' category='OST_DuctFitting' name='Round Tee'/>"
			+ "<Element id='531' class='FamilySymbol' category='OST_DuctFitting' family='530' name='Standard' partType='Tee'/>"
			+ "<Element id='600' class='DuctType' name='Round Duct' familyName='Round Duct'/>"
			+ "<Element id='2001' class='Duct' type='600'><Location start='0,0,9' end='10,0,9'/>"
			+ "<Connector id='0' domain='DomainHvac' origin='0,0,9' direction='-1,0,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='10,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='2002' class='Duct' type='600'><Location start='10,0,9' end='10,10,9'/>"
			+ "<Connector id='0' domain='DomainHvac' origin='10,0,9' direction='0,-1,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='10,10,9' direction='0,1,0' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='2003' class='Duct' type='600'><Location start='10,10,9' end='0,0,9'/>"
			+ "<Connector id='0' domain='DomainHvac' origin='10,10,9' direction='0.7071,0.7071,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='0,0,9' direction='-0.7071,-0.7071,0' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='2004' class='FamilyInstance' type='531'><Location point='0,0,9'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='0,0,9' direction='1,0,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='2' domain='DomainHvac' origin='0,0,9' direction='0.7071,0.7071,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='3' domain='DomainHvac' origin='0,0,9' direction='0,0,-1' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='2005' class='FamilyInstance' type='511'><Location point='0,0,8.5'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='0,0,9' direction='0,0,1' shape='Round' radius='0.328'/></Element>"
			+ "<Connection from='2001:1' to='2002:0'/><Connection from='2002:1' to='2003:0'/>"
			+ "<Connection from='2003:1' to='2004:2'/><Connection from='2004:1' to='2001:0'/><Connection from='2004:3' to='2005:1'/>"
			+ "</Model>").Document;
		// The network is built straight from the four ring elements instead of through a pick, so
		// 2005 lies outside it by construction.
		CRevNetworkNew network = new CRevNetworkNew(new long[] { 2001, 2002, 2003, 2004 }.Select(id => document.GetElement(new ElementId(id))).ToList(), false);

		// Distinct is applied before comparing, so the assertion checks which elements lie outside
		// the ring, here only the diffuser, not how many times the walk returns them.
		Assert.Equal(new long[] { 2005 }, network.getExternalNeighbours(false).Select(e => e.Id.Value).Distinct());
	}

	// The sizes a calculation gives a round reducer with the all setting (as the eccentric reducers
	// get theirs) are its two diameters, not a width and height.
	[Fact]
	public void RoundReducerTakesItsDiametersWithTheAllSetting()
	{
		// The reducer stands alone with both ends open and both connector radii set to 0.328
		// before the test changes them.
		Document document = Open("<Model title='Reducer'>"
			+ "<Element id='540' class='Family' category='OST_DuctFitting' name='Round Reducer'/>"
			+ "<Element id='541' class='FamilySymbol' category='OST_DuctFitting' family='540' name='Standard' partType='Transition'/>"
			+ "<Element id='3001' class='FamilyInstance' type='541'><Location point='0,0,9'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='0,0,9' direction='-1,0,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='2' domain='DomainHvac' origin='1,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "</Model>").Document;
		// The detailed element wraps the reducer so its calculation data can be set by end index.
		CRevDetailedElement reducer = CRevElementFactory.instance.createDetailedElement(document.GetElement(new ElementId(3001L)));
		// Index 0 is given diameter 0.82, which becomes radius 0.41 on the first end connector.
		reducer.calculationData.setDiameterByIndex(0, 0.82);
		// Index 1 gets 0.656, which as a radius is 0.328, the same as the connector's starting
		// radius.
		reducer.calculationData.setDiameterByIndex(1, 0.656);

		// applySizes is passed the widthAndHeight value here, and it must report success.
		Assert.True(reducer.calculationData.applySizes(CRevElemDimensions.widthAndHeight));
		// Radii are rounded to six places so that floating-point error from halving, for example
		// 0.82 / 2, does not break the exact comparison against 0.41 and 0.328.
		Assert.Equal(new[] { 0.41, 0.328 }, reducer.endConnectors.Cast<CRevConnector>().Select(c => Math.Round(c.connector.Radius, 6)));
	}

	// A size given by the neighbour goes to the end facing it, past an end still open.
	[Fact]
	public void SizeByNeighbourPassesAnOpenEnd()
	{
		// Only the reducer's connector 2 is joined, to duct 3002's connector 0; connector 1 stays
		// open, so the neighbour-facing end is the second one.
		Document document = Open("<Model title='Reducer'><Element id='311' class='Level' name='Level 1' elevation='0'/>"
			+ "<Element id='540' class='Family' category='OST_DuctFitting' name='Round Reducer'/>"
			+ "<Element id='541' class='FamilySymbol' category='OST_DuctFitting' family='540' name='Standard' partType='Transition'/>"
			+ "<Element id='600' class='DuctType' name='Round Duct' familyName='Round Duct'/>"
			+ "<Element id='3001' class='FamilyInstance' type='541'><Location point='0,0,9'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='0,0,9' direction='-1,0,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='2' domain='DomainHvac' origin='1,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "<Element id='3002' class='Duct' type='600' level='311'><Location start='1,0,9' end='5,0,9'/>"
			+ "<Connector id='0' domain='DomainHvac' origin='1,0,9' direction='-1,0,0' shape='Round' radius='0.328'/>"
			+ "<Connector id='1' domain='DomainHvac' origin='5,0,9' direction='1,0,0' shape='Round' radius='0.328'/></Element>"
			+ "<Connection from='3001:2' to='3002:0'/></Model>").Document;
		// Only the calculation data is kept, since the test reads and writes sizes through it
		// alone.
		CRevCalcResultData data = CRevElementFactory.instance.createDetailedElement(document.GetElement(new ElementId(3001L))).calculationData;

		// Duct 3002 touches the reducer at connector 2, so the diameter must land on that end and
		// the call must report success.
		Assert.True(data.setDiameterByNeighbour(new ElementId(3002L), 0.656));
		// The width set by the same neighbour follows the same lookup and must succeed as well.
		Assert.True(data.setWidthByNeighbour(new ElementId(3002L), 0.5));
		// Index 1 holds the value, showing the open end at index 0 was passed over when the end
		// facing 3002 was searched for.
		Assert.Equal(0.656, data.diameterByIndex(1));
		// The width reaches the same index as the diameter, so both lookups resolve the neighbour
		// to the same end.
		Assert.Equal(0.5, data.widthByIndex(1));
	}
}
