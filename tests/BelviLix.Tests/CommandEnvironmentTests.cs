using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// A command as Revit runs it through its loader: the environment its attributes demand (the loaders
// inherit them), then its tasks.
[Collection("RevitHost start")]
public class CommandEnvironmentTests
{
	private static Document Open(string model)
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "env-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
	}

	[Fact]
	public void LoaderRunsItsCommandWithTheDemandsOfItsAttributes()
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "env-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, "<Model title='No dataset'><Element id='1' class='Level' name='Level 1'/>"
			+ "<Element id='2' class='ViewPlan' name='Level 1' level='1' viewType='FloorPlan'/><ActiveView id='2'/></Model>");
		StringWriter output = new StringWriter();
		RevitHost.Host host = new RevitHost.Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelviLix.addin"), output);

		// Its command needs a dataset; the document has none.
		Assert.Equal(Result.Failed, host.Run("Welvidor.BelviLix.CExtCreateGenericDistributionBox_Loader", modelFile));
		Assert.Contains("Message: Dataset is not loaded.", output.ToString());
		// Its command demands nothing of the document and goes to the engine's command entry.
		Assert.Equal(Result.Succeeded, host.Run("Welvidor.BelviLix.CExtDuctToUnion_Loader", modelFile));
	}

	[Fact]
	public void FamilyDocumentIsRejected()
	{
		Document project = Open("<Model title='Families'><Element id='10' class='Family' name='Box' category='OST_GenericModel'/></Model>");
		Document family = project.EditFamily((Family)project.GetElement(new ElementId(10L)));
		CRevSilentModeMsgHandler messages = new CRevSilentModeMsgHandler();

		Assert.False(new CRevMCEnvironmentManager(family, messages).initProject());
		Assert.Equal(22468, messages.getResult().lastResultMessage.code);
	}
}
