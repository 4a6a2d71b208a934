using System;
using System.IO;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace BelviLix.Tests;

// The heating coil of a pipe device's options (radiators): the design heating load is shared out over
// the radiators, and the power each one needs drives its flow.
[Collection("RevitHost start")]
public class PipeDeviceCoilTests
{
	[Fact]
	public void RequiredPowerFollowsTheNumberOfRadiators()
	{
		// The coil's fields take their units from the active document, as in a command.
		string modelFile = Path.Combine(Path.GetTempPath(), "coil-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, "<Model title='Coil'/>");
		UIApplication uiApplication = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
		uiApplication.OpenAndActivateDocument(modelFile);
		GalbeFenModule.activeAddIn = BelviLixforRevit.instance;
		BelviLixforRevit.instance.UIApp = uiApplication;
		Type coilType = typeof(CRevInputFieldWithUnitVM).Assembly.GetType("Welvidor.BelviLix.ViewModels.CRevDeviceCoilVM");
		object coil = Activator.CreateInstance(coilType);
		var designHeatingLoad = (CRevInputFieldWithUnitVM)coilType.GetProperty("designHeatingLoad").GetValue(coil);
		var numberOfRadiators = (InputFieldVM<int>)coilType.GetProperty("numberOfRadiators").GetValue(coil);
		var requiredPower = (CRevInputFieldWithUnitVM)coilType.GetProperty("requiredPower").GetValue(coil);

		designHeatingLoad.Value = 1000;
		Assert.Equal(1000.0, requiredPower.Value, 6);
		numberOfRadiators.Value = 4;
		Assert.Equal(250.0, requiredPower.Value, 6);
	}
}
