using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// The environment a command prepares before its tasks, from the command's attributes, which the
// loaders that Revit creates inherit (CExtBaseCommand.Execute; its first step, the WPF dialog
// set-up, does not run under Mono).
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
	public void LoaderInheritsItsCommandsDatasetDemand()
	{
		Document document = Open("<Model title='No dataset'><Element id='1' class='Level' name='Level 1'/>"
			+ "<Element id='2' class='ViewPlan' name='Level 1' level='1' viewType='FloorPlan'/><ActiveView id='2'/></Model>");
		CRevSilentModeMsgHandler messages = new CRevSilentModeMsgHandler();
		CRevMCEnvironmentManager environment = new CRevMCEnvironmentManager(document, messages);
		CRevAttributeEnvDemandProvider demands = new CRevAttributeEnvDemandProvider(typeof(CExtCreateGenericDistributionBox_Loader));

		Assert.True(environment.initApplication(demands));
		Assert.True(environment.initProject());
		Assert.False(environment.initOperation(demands));
		Assert.Equal("Dataset is not loaded.", messages.getResult().lastResultMessage.message);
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
