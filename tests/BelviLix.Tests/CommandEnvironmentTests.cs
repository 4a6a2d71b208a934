/*
 * Each test starts a host from the add-in manifest, with a text writer that captures its messages.
 * It then runs a command by class name against a temporary model file and checks the result, the
 * captured output, or the last entry the engine recorded. The engine's record is MrvApplication's
 * non-public static RunCommands list, which is read by reflection. The family test skips the host
 * and calls the environment manager directly on a family document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix;
using Xunit;

namespace BelviLix.Tests;

// A command as Revit runs it through its loader: the environment its attributes demand (the loaders
// inherit them), then its tasks.
[Collection("RevitHost start")]
public class CommandEnvironmentTests
{
	/// <summary>
	/// A new GUID file name on each call keeps models from different tests from overwriting one
	/// another in the temp folder.
	/// </summary>
	private static Document Open(string model)
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "env-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile).Document;
	}

	/// <summary>
	/// The manifest path is resolved against the app domain's base directory, so BelviLix.addin
	/// must sit beside the test assembly.
	/// </summary>
	private static RevitHost.Host Host(TextWriter output) => new RevitHost.Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelviLix.addin"), output);

	/// <summary>
	/// Returns a path rather than a document because host.Run opens the file itself. The model's
	/// active view is a floor plan on a level, which is what the view demand in the IFC test needs.
	/// </summary>
	private static string FloorPlanModel()
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "env-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, "<Model title='Floor plan'><Element id='1' class='Level' name='Level 1'/>"
			+ "<Element id='2' class='ViewPlan' name='Level 1' level='1' viewType='FloorPlan'/><ActiveView id='2'/></Model>");
		return modelFile;
	}

	[Fact]
	public void LoaderRunsItsCommandWithTheDemandsOfItsAttributes()
	{
		string modelFile = FloorPlanModel();
		StringWriter output = new StringWriter();
		RevitHost.Host host = Host(output);

		// Its command needs a dataset; the document has none.
		Assert.Equal(Result.Failed, host.Run("Welvidor.BelviLix.CExtCreateGenericDistributionBox_Loader", modelFile));
		Assert.Contains("Message: Dataset is not loaded.", output.ToString());
		// Its command demands nothing of the document and goes to the engine's command entry.
		Assert.Equal(Result.Succeeded, host.Run("Welvidor.BelviLix.CExtDuctToUnion_Loader", modelFile));
	}

	[Fact]
	public void IfcBatchExportPassesTheViewDemandAndReachesTheEngine()
	{
		StringWriter output = new StringWriter();
		RevitHost.Host host = Host(output);
		// RunCommands is static and shared by every command the host runs. Reading Last() after a
		// run depends on the collection attribute, which keeps the tests of this collection from
		// running in parallel.
		var runCommands = (List<KeyValuePair<int, string>>)host.FindType("MrvApplication")
			.GetProperty("RunCommands", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		Assert.Equal(Result.Succeeded, host.Run("Welvidor.BelviLix.CExtIfcBatchExport", FloorPlanModel()));
		Assert.DoesNotContain("can not be used in this view", output.ToString());
		Assert.Equal(new KeyValuePair<int, string>((int)CommandId.ExportIFCBatch, "IfcBatchExport"), runCommands.Last());
	}

	[Fact]
	public void AddBendSymbolsReachesTheEngineWithItsOwnCommandId()
	{
		RevitHost.Host host = Host(new StringWriter());
		var runCommands = (List<KeyValuePair<int, string>>)host.FindType("MrvApplication")
			.GetProperty("RunCommands", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		Assert.Equal(Result.Succeeded, host.Run("Welvidor.BelviLix.CExtAddBendSymbols_Loader", FloorPlanModel()));
		Assert.Equal(new KeyValuePair<int, string>((int)CommandId.AddBendSymbol, "AddBendSymbols"), runCommands.Last());
	}

	[Fact]
	public void AboutOpensItsDialogWithVersionAndCopyright()
	{
		RevitHost.Host host = Host(new StringWriter());
		string[] texts = null;
		// Runs inside the dialog's modal loop: reads the labels, then closes the dialog.
		using Timer timer = new Timer { Interval = 200 };
		timer.Tick += (sender, e) =>
		{
			Form about = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "CRevAboutDlg");
			if (about != null)
			{
				// Stopping the timer before closing the form keeps a later tick from reading the
				// form again.
				timer.Stop();
				texts = new[] { "m_strVersion", "m_strCopyrightRow1", "m_strCopyrightRow2" }.Select(n => about.Controls[n].Text).ToArray();
				about.Close();
			}
		};
		timer.Start();

		Assert.Equal(Result.Succeeded, host.Run("Welvidor.BelviLix.CExtAboutBelviLix_Loader", FloorPlanModel()));
		Assert.StartsWith("BelviLix Building Services: version ", texts[0]);
		Assert.Equal(new[] { "Copyright © 1998-2024 BelviLix Group", "All rights reserved" }, texts.Skip(1));
	}

	[Fact]
	public void FamilyDocumentIsRejected()
	{
		Document project = Open("<Model title='Families'><Element id='10' class='Family' name='Box' category='OST_GenericModel'/></Model>");
		Document family = project.EditFamily((Family)project.GetElement(new ElementId(10L)));
		CRevSilentModeMsgHandler messages = new CRevSilentModeMsgHandler();

		// The family document comes from EditFamily on a project family. The silent handler
		// records the failure message instead of showing it, and its code is read back through
		// getResult.
		Assert.False(new CRevMCEnvironmentManager(family, messages).initProject());
		Assert.Equal(22468, messages.getResult().lastResultMessage.code);
	}
}
