/*
 * Starts the host from the add-in manifest and checks that the connect application started
 * successfully, named its settings, and added a panel holding one enabled, visible button.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Xunit;

namespace BelviLix.Tests;

[Collection("RevitHost start")]
public class ConnectStartTests
{
	[Fact]
	public void RevitStartLoadsConnectWithElteza()
	{
		StringWriter output = new StringWriter();
		RevitHost.Host host = new RevitHost.Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelviLix.addin"), output);

		// Start runs the startup of each application in the manifest and records each result in
		// StartupResults, keyed by class name.
		host.Start();

		Assert.Equal(Result.Succeeded, host.StartupResults["DalneNex.Connect.App.MCCRevitApp"]);
		Assert.Equal("ELTEZA", DalneNex.Connect.Revit.ELTEZA.MCCApp.AllSettings.AppName);
		RibbonPanel panel = host.UIApplication.GetRibbonPanels("BelviLix Connect").Single(p => p.Name == "ELTEZA");
		RibbonItem button = Assert.Single(panel.GetItems());
		Assert.Equal("MCCELTEZA.InsertForVoidButton", button.Name);
		Assert.True(button.Enabled && button.Visible);
	}
}
