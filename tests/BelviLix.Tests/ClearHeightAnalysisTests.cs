using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using RalreRen;
using Xunit;

namespace BelviLix.Tests;

// The clear height analysis: a scope cut into cells, classified against a room and drawn as solids
// coloured by the clearance over them.
public class ClearHeightAnalysisTests
{
	[Fact]
	public void CellsInTheRoomAreDrawnAndCellsOutsideItAreNot()
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "clear-height-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, "<Model title='Clear height'><Element id='1' class='Room' name='Office' min='-1,-1,0' max='5.5,11,10'/></Model>");
		Document document = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
		// A 10 by 10 ft scope of 1 ft cells, nothing overhead; the room covers it up to x 5.5.
		GridClearHeightAnalysisContainer container = new GridClearHeightAnalysisContainer(document, 1, 0, 0, 10, 10, 0, 9);
		container.UpdateGridPosition((Room)document.GetElement(new ElementId(1L)), 1);
		Dictionary<RalreRen.ColorWithTransparency, List<Solid>> solids = null;
		container.CreateGridSolids(new List<Curve>(), new List<ColorRegionData> { new ColorRegionData { m_minValue = 0, m_maxValue = 10000 } }, 0, ref solids);

		List<Solid> drawn = solids.Values.SelectMany(s => s).ToList();
		// Rows 0 to 4 lie in the room and row 5 crosses its side: 6 rows of 10 cells.
		Assert.Equal(60, drawn.Count);
		Assert.All(drawn, s => Assert.True(s.ComputeCentroid().X < 6));
	}
}
