/*
 * Opens XML-described models from temporary files and drives CRev3DSectionBoxDialogData,
 * CRev3DSectionBox and CRevBranchSelectionTools directly. The section box tests set the dialog
 * data's fields, then check the box bounds on the chosen view, or the new view's name, its box and
 * that it becomes active. The branch test builds a tee with three connectors and checks the lists
 * that SelectMultipleBranches fills through its ref arguments. Tolerance lets the bound checks
 * compare doubles to within 1e-6.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// The BelviLix core's jobs that run without WPF: the 3D section box around elements (what
// CExt3DSectionBox and the BCF manager run once the settings window, WPF, has filled the dialog data)
// and the branch selection of the branch tools (picks stand in the model's selection).
[Collection("RevitHost start")]
public class SectionBoxAndBranchTests
{
	/// <summary>
	/// Duct 10 spans (0,0,10) to (20,0,10) and duct 11 spans (20,0,10) to (20,15,12), so together
	/// they bound x 0..20, y 0..15 and z 10..12. Level 12 has no location.
	/// </summary>
	private const string Model = "<Model title='Box'>"
		+ "<Element id='1' class='ViewFamilyType' name='3D View' viewFamily='ThreeDimensional'/>"
		+ "<Element id='2' class='View3D' name='{3D}' viewType='ThreeD' type='1'/>"
		+ "<Element id='10' class='Duct'><Location start='0,0,10' end='20,0,10'/></Element>"
		+ "<Element id='11' class='Duct'><Location start='20,0,10' end='20,15,12'/></Element>"
		+ "<Element id='12' class='Level' name='Level 1'/>"
		+ "<ActiveView id='2'/></Model>";

	private static Document Open(string model)
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "box-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
	}

	[Fact]
	public void SectionBoxEnclosesTheElementsGrownByTheOffset()
	{
		Document document = Open(Model);
		CRev3DSectionBoxDialogData data = new CRev3DSectionBoxDialogData(document);
		// Chooses the existing {3D} view, id 2, to receive the box.
		data.setSelectedView(2L);
		// The offset is given as 305 and applied in model units as 305 / 304.8 (millimetres per
		// foot), about 1.00066 on each side.
		data.selectedOffset = 305;
		List<Element> elements = new List<Element> { document.GetElement(new ElementId(10L)), document.GetElement(new ElementId(11L)) };

		Assert.True(new CRev3DSectionBox(document).createSectionBox(elements, data));
		BoundingBoxXYZ box = ((View3D)document.GetElement(new ElementId(2L))).GetSectionBox();
		double offset = 305 / 304.8;
		// The minimum is (0,0,10) less the offset on every axis, and the maximum (below) is
		// (20,15,12) plus it.
		Assert.Equal(new[] { -offset, -offset, 10 - offset }, new[] { box.Min.X, box.Min.Y, box.Min.Z }, new Tolerance());
		Assert.Equal(new[] { 20 + offset, 15 + offset, 12 + offset }, new[] { box.Max.X, box.Max.Y, box.Max.Z }, new Tolerance());
	}

	[Fact]
	public void NewSectionBoxViewTakesAFreeNameAndElementsWithoutBoxAreRefused()
	{
		Document document = Open(Model);
		CRev3DSectionBoxDialogData data = new CRev3DSectionBoxDialogData(document);
		// The default name adds ' Section Box' to the base name. The base name itself is refused
		// because the {3D} view exists.
		Assert.Equal("{3D} Section Box", data.defaultViewName("{3D}"));
		Assert.Equal("A view with this name already exists.", data.validateViewName("{3D}"));
		data.isCreateNewViewChecked = true;
		data.newViewName = data.defaultViewName("{3D}");
		CRev3DSectionBox sectionBox = new CRev3DSectionBox(document);

		// The level gives no box, so the call returns false. The same sectionBox object then
		// succeeds with duct 10 alone.
		Assert.False(sectionBox.createSectionBox(new List<Element> { document.GetElement(new ElementId(12L)) }, data));
		Assert.True(sectionBox.createSectionBox(new List<Element> { document.GetElement(new ElementId(10L)) }, data));
		View3D created = new FilteredElementCollector(document).OfClass(typeof(View3D)).Cast<View3D>().Single(v => v.Name == "{3D} Section Box");
		Assert.Equal(created.Id, document.ActiveView.Id);
		// No offset was set in this test, and the maximum x equals duct 10's end at 20, to 6
		// decimals.
		Assert.Equal(20, created.GetSectionBox().Max.X, 6);
		// A fresh dialog data finds the view just made, so the next default name gets the ' (2)'
		// suffix.
		Assert.Equal("{3D} Section Box (2)", new CRev3DSectionBoxDialogData(document).defaultViewName("{3D}"));
	}

	[Theory]
	// Both kinds of tee are the junction to the main: the walk does not go on through them.
	[InlineData("Pipe", "OST_PipeFitting", "DomainPiping")]
	[InlineData("Duct", "OST_DuctFitting", "DomainHvac")]
	public void PickedBranchIsSplitFromItsTeeAndTrunk(string curve, string fittingCategory, string domain)
	{
		// Curve 10 runs into tee 11 at (10,0,9), 12 continues along x from connector 2, and 13
		// leaves along y from connector 3. The model's selection is 13, the branch.
		string model = "<Model title='Branch'>"
			+ "<Element id='1' class='Level' name='L1'/><Element id='2' class='ViewPlan' name='L1' level='1' viewType='FloorPlan'/>"
			+ "<Element id='520' class='Family' category='" + fittingCategory + "' name='Tee'/>"
			+ "<Element id='521' class='FamilySymbol' category='" + fittingCategory + "' family='520' name='Standard' partType='Tee'/>"
			+ "<Element id='10' class='" + curve + "'><Location start='0,0,9' end='10,0,9'/></Element>"
			+ "<Element id='11' class='FamilyInstance' category='" + fittingCategory + "' type='521'><Location point='10,0,9'/>"
			+ "<Connector id='1' domain='" + domain + "' origin='10,0,9' direction='-1,0,0' shape='Round' radius='0.1'/>"
			+ "<Connector id='2' domain='" + domain + "' origin='10,0,9' direction='1,0,0' shape='Round' radius='0.1'/>"
			+ "<Connector id='3' domain='" + domain + "' origin='10,0,9' direction='0,1,0' shape='Round' radius='0.1'/></Element>"
			+ "<Element id='12' class='" + curve + "'><Location start='10,0,9' end='20,0,9'/></Element>"
			+ "<Element id='13' class='" + curve + "'><Location start='10,0,9' end='10,8,9'/></Element>"
			+ "<Connection from='10:1' to='11:1'/><Connection from='11:2' to='12:0'/><Connection from='11:3' to='13:0'/>"
			+ "<Selection ids='13'/><ActiveView id='2'/></Model>";
		string modelFile = Path.Combine(Path.GetTempPath(), "branch-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		UIDocument uidoc = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
		// These are filled by the call through ref. duplicated starts true, so a false result
		// shows the call wrote it.
		List<Connector> starts = null;
		List<List<ElementId>> toTrunk = null, mainSegments = null;
		List<XYZ> points = null;
		bool duplicated = true;

		List<List<ElementId>> branches = CRevBranchSelectionTools.SelectMultipleBranches(uidoc, null, ref starts, ref toTrunk, ref mainSegments, ref points, ref duplicated, null, "Select branch");

		Assert.Equal(new[] { 13L }, branches.Single().Select(id => id.Value));
		Assert.Equal(13L, starts.Single().Owner.Id.Value);
		// The tee is the piece between the branch and the trunk and belongs to neither of them.
		Assert.Equal(new[] { 11L }, toTrunk.Single().Select(id => id.Value));
		// The trunk holds both pieces the tee joins along x. They are sorted so the check does not
		// depend on their order.
		Assert.Equal(new[] { 10L, 12L }, mainSegments.Single().Select(id => id.Value).OrderBy(v => v));
		// The junction point is the tee's location, (10,0,9).
		Assert.True(points.Single().IsAlmostEqualTo(new XYZ(10, 0, 9)));
		Assert.False(duplicated);
	}

	/// <summary>
	/// Used by Assert.Equal on the sequences of box bounds.
	/// </summary>
	private class Tolerance : IEqualityComparer<double>
	{
		public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;

		/// <summary>
		/// A constant hash means two values that are equal within 1e-6 never get different hashes.
		/// </summary>
		public int GetHashCode(double value) => 0;
	}
}
