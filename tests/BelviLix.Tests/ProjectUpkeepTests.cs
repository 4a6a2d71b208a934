/*
 * Writes small Revit models as XML text to temporary files and opens each one as a fresh document.
 * It then checks two things: what initProject converts, depending on the version saved on the
 * project information, and what the registered type change updater writes on radiators. Each test
 * opens its own document through Open or OpenSavedAt, runs the code under test once, and reads
 * results back by element id and parameter name through Value, Text or a collector. OpenSavedAt
 * keeps one fixed model and varies only the saved version, so the same data shows both a converted
 * and an untouched project.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// What the program keeps up in a project by itself: the data conversion a command's environment runs
// on the project (CRevMCEnvironmentManager.initProject) and the updaters that CRevDocument registers.
[Collection("RevitHost start")]
public class ProjectUpkeepTests
{
	/// <summary>
	/// Guids written onto parameters in the model text. SavedVersion sits on the project
	/// information element, and its text decides which conversion steps run.
	/// </summary>
	private const string SavedVersion = "57454c56-5250-4944-c204-000000000000";
	private const string SoundTotal = "57454c56-5250-4944-ae04-000000000000";
	private const string SoundValue = "57454c56-5250-4944-af04-000000000000";
	private const string SymbolId = "57454c56-5250-4944-b004-000000000000";

	/// <summary>
	/// Each call writes a new, uniquely named file and opens it through a new Application and
	/// UIApplication, so no two tests share a document.
	/// </summary>
	private static Document Open(string model)
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "upkeep-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
	}

	/// <summary>
	/// Both sprinklers have Sound 42, but element 32 starts with Sound total 0 and element 33 with
	/// 50, so one run shows the zero-only fill. Lamp type 21 has a 2D file name and an empty symbol
	/// id.
	/// </summary>
	private static Document OpenSavedAt(string version) => Open("<Model title='Old project'>"
		+ "<Element id='1' class='ProjectInfo' name='Project Information'><Parameter name='Saved version' guid='" + SavedVersion + "'>" + version + "</Parameter></Element>"
		+ "<Element id='2' class='Level' name='Level 1'/><Element id='3' class='ViewPlan' name='Level 1' level='2' viewType='FloorPlan'/>"
		+ "<Element id='20' class='Family' name='Lamp' category='OST_LightingFixtures'/>"
		+ "<Element id='21' class='FamilySymbol' name='Lamp 1' category='OST_LightingFixtures' family='20'>"
		+ "<Parameter name='magi2DFilename'>lamp.dwg</Parameter><Parameter name='magi_symbolId'></Parameter></Element>"
		+ "<Element id='30' class='Family' name='Sprinkler' category='OST_Sprinklers'/>"
		+ "<Element id='31' class='FamilySymbol' name='Sprinkler 1' category='OST_Sprinklers' family='30'/>"
		+ "<Element id='32' class='FamilyInstance' category='OST_Sprinklers' type='31'>"
		+ "<Parameter name='Sound' guid='" + SoundValue + "' type='Double'>42</Parameter><Parameter name='Sound total' guid='" + SoundTotal + "' type='Double'>0</Parameter></Element>"
		+ "<Element id='33' class='FamilyInstance' category='OST_Sprinklers' type='31'>"
		+ "<Parameter name='Sound' guid='" + SoundValue + "' type='Double'>42</Parameter><Parameter name='Sound total' guid='" + SoundTotal + "' type='Double'>50</Parameter></Element>"
		+ "<ActiveView id='3'/></Model>");

	/// <summary>
	/// Looks the parameter up by name only, so the guid attributes in the model play no part in
	/// these reads.
	/// </summary>
	private static double Value(Document document, long id, string name) => document.GetElement(new ElementId(id)).LookupParameter(name).AsDouble();

	private static string Text(Document document, long id, string name) => document.GetElement(new ElementId(id)).LookupParameter(name).AsString();

	[Fact]
	public void ProjectSavedByAnOlderVersionIsConvertedWhenACommandPreparesIt()
	{
		// Version 2011.5 counts as earlier than 2011.11, so the parts are compared as numbers (5 <
		// 11), not as decimals, where 2011.5 would be the larger. Both the 2011.11 and 2012.11
		// steps therefore run.
		Document document = OpenSavedAt("2011.5");

		// Runs with the silent-mode message handler, so the conversion needs no dialog answer to
		// return true.
		Assert.True(new CRevMCEnvironmentManager(document, new CRevSilentModeMsgHandler()).initProject());

		// 2011.11: a lighting fixture type's 2D file name becomes its symbol id.
		Assert.Equal("lamp.dwg", Text(document, 21, "magi_symbolId"));
		// The value is moved, not copied: the 2D file name is left empty.
		Assert.Equal("", Text(document, 21, "magi2DFilename"));
		// 2012.11: a sprinkler's total sound level is filled from its sound value only where it was zero.
		Assert.Equal(42.0, Value(document, 32, "Sound total"));
		// Element 33 already had 50, so it keeps that value instead of taking Sound 42.
		Assert.Equal(50.0, Value(document, 33, "Sound total"));
	}

	[Fact]
	public void ProjectAlreadyAtAStepIsNotConvertedAgain()
	{
		// With the project saved at the 2012.11 step, that step and the earlier ones are skipped.
		Document document = OpenSavedAt("2012.11");

		Assert.True(new CRevMCEnvironmentManager(document, new CRevSilentModeMsgHandler()).initProject());

		// All three values are still exactly as the model text wrote them.
		Assert.Equal("lamp.dwg", Text(document, 21, "magi2DFilename"));
		Assert.Equal("", Text(document, 21, "magi_symbolId"));
		Assert.Equal(0.0, Value(document, 32, "Sound total"));
	}

	[Fact]
	public void LightingTypeWithoutSymbolIdIsSkippedAndTheOthersAreConverted()
	{
		// Lamp 1 has no magi_symbolId parameter at all, while Lamp 2's is present but empty. The
		// skipped type comes first, so the test shows that the loop goes on past it.
		Document document = Open("<Model title='Old project'>"
			+ "<Element id='1' class='ProjectInfo' name='Project Information'><Parameter name='Saved version' guid='" + SavedVersion + "'>2011.5</Parameter></Element>"
			+ "<Element id='2' class='Level' name='Level 1'/><Element id='3' class='ViewPlan' name='Level 1' level='2' viewType='FloorPlan'/>"
			+ "<Element id='20' class='Family' name='Lamp' category='OST_LightingFixtures'/>"
			+ "<Element id='21' class='FamilySymbol' name='Lamp 1' category='OST_LightingFixtures' family='20'><Parameter name='magi2DFilename'>old.dwg</Parameter></Element>"
			+ "<Element id='22' class='FamilySymbol' name='Lamp 2' category='OST_LightingFixtures' family='20'>"
			+ "<Parameter name='magi2DFilename'>lamp.dwg</Parameter><Parameter name='magi_symbolId'></Parameter></Element><ActiveView id='3'/></Model>");

		Assert.True(new CRevMCEnvironmentManager(document, new CRevSilentModeMsgHandler()).initProject());

		// Lamp 1 has no symbol id parameter: it keeps its file name, and the conversion goes on to Lamp 2.
		Assert.Equal("old.dwg", Text(document, 21, "magi2DFilename"));
		Assert.Equal("lamp.dwg", Text(document, 22, "magi_symbolId"));
	}

	// 2011.4: an old insulation series family becomes insulation types of the same names; a name the project
	// already has an insulation type for is not made again.
	[Fact]
	public void InsulationSeriesTypeNamedLikeAnExistingInsulationTypeIsNotMadeAgain()
	{
		// Saved at 2011.1, before the 2011.4 step. An insulation type '13 mm' (id 10) already
		// exists, and the series family has the types '13 mm' and '25 mm'.
		Document document = Open("<Model title='Old insulation'>"
			+ "<Element id='1' class='ProjectInfo' name='Project Information'><Parameter name='Saved version' guid='" + SavedVersion + "'>2011.1</Parameter></Element>"
			+ "<Element id='2' class='Level' name='Level 1'/><Element id='3' class='ViewPlan' name='Level 1' level='2' viewType='FloorPlan'/>"
			+ "<Element id='10' class='ElementType' name='13 mm' category='OST_DuctInsulations'/>"
			+ "<Element id='20' class='Family' name='BelviLix Duct Insulation Series' category='OST_DuctAccessory'/>"
			+ "<Element id='21' class='FamilySymbol' name='13 mm' category='OST_DuctAccessory' family='20'/>"
			+ "<Element id='22' class='FamilySymbol' name='25 mm' category='OST_DuctAccessory' family='20'/>"
			+ "<ActiveView id='3'/></Model>");

		Assert.True(new CRevMCEnvironmentManager(document, new CRevSilentModeMsgHandler()).initProject());

		// The sorted names must be exactly '13 mm' and '25 mm'. A second '13 mm' would make three
		// entries and fail the check.
		Assert.Equal(new[] { "13 mm", "25 mm" }, new FilteredElementCollector(document).OfClass(typeof(ElementType)).Cast<ElementType>()
			.Where(t => t.Category?.Id == new ElementId(BuiltInCategory.OST_DuctInsulations)).Select(t => t.Name).OrderBy(n => n));
		// The old series family is deleted once its types are converted.
		Assert.Null(document.GetElement(new ElementId(20L)));
	}

	[Fact]
	public void InsulationSeriesBecomeInsulationTypesAndTheirDuctsAreInsulated()
	{
		// Element 45 is an existing duct insulation type with an empty magiQPD and a zero value in
		// the same built-in parameter that series type 41 sets to 0.25.
		Document document = Open("<Model title='Old project'>"
			+ "<Element id='1' class='ProjectInfo' name='Project Information'><Parameter name='Saved version' guid='" + SavedVersion + "'>2011.3</Parameter></Element>"
			+ "<Element id='2' class='Level' name='Level 1'/><Element id='3' class='ViewPlan' name='Level 1' level='2' viewType='FloorPlan'/>"
			+ "<Element id='40' class='Family' name='BelviLix Duct Insulation Series' category='OST_DuctAccessory'/>"
			+ "<Element id='41' class='FamilySymbol' name='Mineral wool 50' category='OST_DuctAccessory' family='40'>"
			+ "<Parameter name='magiQPD'>QPD-50</Parameter><Parameter builtIn='-1010103' type='Double'>0.25</Parameter></Element>"
			+ "<Element id='45' class='ElementType' name='Insulation' category='OST_DuctInsulations'>"
			+ "<Parameter name='magiQPD'></Parameter><Parameter builtIn='-1010103' type='Double'>0</Parameter></Element>"
			+ "<Element id='10' class='Duct'><Parameter name='Symbol id' guid='" + SymbolId + "'>Mineral wool 50</Parameter>"
			+ "<Parameter builtIn='-1150431' type='Double'>0.16</Parameter><Location start='0,0,9' end='10,0,9'/></Element>"
			+ "<Element id='11' class='Duct'><Parameter name='Symbol id' guid='" + SymbolId + "'>Mineral wool 50</Parameter><Location start='10,0,9' end='20,0,9'/></Element>"
			+ "<ActiveView id='3'/></Model>");

		Assert.True(new CRevMCEnvironmentManager(document, new CRevSilentModeMsgHandler()).initProject());

		// 2011.4: the old series type becomes an insulation type with its QPD and thermal resistance, and the
		// duct naming it gets insulated; duct 11 has no diameter and the conversion goes on past it.
		ElementType converted = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_DuctInsulations).OfType<ElementType>().Single(t => t.Name == "Mineral wool 50");
		Assert.Equal("QPD-50", converted.LookupParameter("magiQPD").AsString());
		// Read through the built-in parameter id that the model wrote as builtIn='-1010103'.
		Assert.Equal(0.25, converted.get_Parameter((BuiltInParameter)(-1010103)).AsDouble());
		Assert.Null(document.GetElement(new ElementId(40L)));
		// Single fails if duct 11 was insulated too, so this also shows it was skipped.
		DuctInsulation insulation = new FilteredElementCollector(document).OfClass(typeof(DuctInsulation)).Cast<DuctInsulation>().Single();
		Assert.Equal(10L, insulation.HostElementId.Value);
		Assert.Equal(converted.Id, insulation.GetTypeId());
	}

	// A type change of several mechanical equipment elements at once: CRevDocument's type change updater
	// gives each radiator (part type 301) the connection ids of its new type's connector positions; other
	// equipment changed in the same edit is passed over.
	[Fact]
	public void TypeChangeUpdatesEveryRadiatorChangedTogetherWithOtherEquipment()
	{
		// Instance 60's type (AHU 2000) has no ModelPartbase_TypeQpd_i. Instance 61's stored ids
		// (1 and 3) differ from its connector positions (2 and 4), so a copy shows in the values.
		Document document = Open("<Model title='Radiators'>"
			+ "<Element id='1' class='ProjectInfo' name='Project Information'/>"
			+ "<Element id='2' class='Level' name='Level 1'/><Element id='3' class='ViewPlan' name='Level 1' level='2' viewType='FloorPlan'/>"
			+ "<Element id='40' class='Family' name='AHU' category='OST_MechanicalEquipment'/>"
			+ "<Element id='41' class='FamilySymbol' name='AHU 2000' category='OST_MechanicalEquipment' family='40'/>"
			+ "<Element id='50' class='Family' name='Radiator' category='OST_MechanicalEquipment'/>"
			+ "<Element id='51' class='FamilySymbol' name='22-600-1000' category='OST_MechanicalEquipment' family='50'>"
			+ "<Parameter name='ModelPartbase_TypeQpd_i' type='Integer'>301</Parameter></Element>"
			+ "<Element id='60' class='FamilyInstance' category='OST_MechanicalEquipment' type='41'/>"
			+ "<Element id='61' class='FamilyInstance' category='OST_MechanicalEquipment' type='51'>"
			+ "<Parameter name='Supply_connector_position' type='Integer'>2</Parameter><Parameter name='inletConnectionId' type='Integer'>1</Parameter>"
			+ "<Parameter name='Return_connector_position' type='Integer'>4</Parameter><Parameter name='outletConnectionId' type='Integer'>3</Parameter></Element>"
			+ "<ActiveView id='3'/></Model>");
		// Getting the CRevDocument registers its updaters, which is why UpdaterRegistry.Registered
		// can supply one next.
		CRevDocument.get(document);
		// The updater is called directly rather than fired by a real type change, so the test
		// decides which element ids it receives.
		IUpdater updater = UpdaterRegistry.Registered.OfType<CRevTypeChangeUpdater>().First();

		using (Transaction transaction = new Transaction(document, "Change types"))
		{
			// The updater writes parameters, so it runs inside a started transaction that is
			// committed afterwards. Elements 60 and 61 are passed together in one call.
			transaction.Start();
			updater.Execute(new UpdaterData(document, new ElementId[0], new[] { new ElementId(60L), new ElementId(61L) }, new ElementId[0]));
			transaction.Commit();
		}

		// inletConnectionId goes from 1 to 2 (Supply_connector_position), and outletConnectionId
		// from 3 to 4 (Return_connector_position).
		Assert.Equal(2, document.GetElement(new ElementId(61L)).LookupParameter("inletConnectionId").AsInteger());
		Assert.Equal(4, document.GetElement(new ElementId(61L)).LookupParameter("outletConnectionId").AsInteger());
	}
}
