using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace BelviLix.Tests;

// A sprinkler product loaded to the project writes its type parameters (CRevProduct.loadToProject
// calls setSymbolParameters): the spread code of its operating area uses the codes that the coverage
// area reader (SprinklerOperAreaArrangementProvider) knows: "R" round, "S" sector, "RECT" rectangle.
public class SprinklerSymbolTests
{
	[Fact]
	public unsafe void SpreadCodeFollowsTheOperatingAreaShape()
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "sprinkler-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, "<Model title='Sprinklers'><Element id='510' class='Family' category='OST_Sprinklers' name='Pendent'/>"
			+ "<Element id='511' class='FamilySymbol' category='OST_Sprinklers' family='510' name='K80'><Parameter guid='"
			+ CSharedParamDef.GuidOf(CSharedParamId.MagiSprinklerSpread) + "' name='MagiSprinklerSpread' type='String'></Parameter></Element></Model>");
		Document document = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
		Element type = document.GetElement(new ElementId(511L));
		float* angle = stackalloc float[] { 360 };

		string Spread(CMrvShapeType shape, float* angle)
		{
			using var sprinkler = new CRevSprinkler { isMC = true, operatingAreaMMDeg = new COperatingArea { shapeType = shape, oprAngle_deg = angle } };
			sprinkler.setSymbolParameters(new CRevElement(type));
			return type.get_Parameter(CSharedParamDef.GuidOf(CSharedParamId.MagiSprinklerSpread)).AsString();
		}

		Assert.Equal("RECT", Spread(CMrvShapeType.mrvShapeTypeRect, angle));
		Assert.Equal("R", Spread(CMrvShapeType.mrvShapeTypeArc, angle));
	}
}
