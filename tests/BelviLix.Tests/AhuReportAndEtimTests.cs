using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using OfficeOpenXml;
using SelvaLin;
using Welvidor.BelviLix.Common.Data.Etim;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace BelviLix.Tests;

// SelvaLin's Generic AHU report (GAHUExport, with GAHUDrawing's preview) through BelviLix.Common's Excel
// template export, and BelviLix.Common's ETIM classification update from the REST server it is given.
[Collection("RevitHost start")]
public class AhuReportAndEtimTests
{
	private static UIDocument Open(string model)
	{
		string modelFile = Path.Combine(Path.GetTempPath(), "ahu-" + Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(modelFile, model);
		return new UIApplication(new Autodesk.Revit.ApplicationServices.Application()).OpenAndActivateDocument(modelFile);
	}

	// The template's "Content" cells name what replaces them: the unit's sizes, a connection's size
	// and its place (row 2 of a front side reads as bottom), the project's name and the labels; a
	// connection switched off clears its cell; the preview cell gets the picture of the unit. The
	// report is written as the "Report" sheet; a missing template writes none.
	[Fact]
	public void AhuReportFillsTheTemplate()
	{
		UIDocument uidoc = Open("<Model title='AHU'><Element id='5' class='ProjectInfo' name='Hospital'/></Model>");
		string folder = Path.Combine(Path.GetTempPath(), "ahu-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		string template = Path.Combine(folder, "template.xlsx"), report = Path.Combine(folder, "report.xlsx");
		using (var package = new ExcelPackage())
		{
			ExcelWorksheet content = package.Workbook.Worksheets.Add("Content");
			content.Cells["A1"].Value = "LabelGAHU";
			content.Cells["B1"].Value = "AHUName";
			content.Cells["C1"].Value = "AHUWidth";
			content.Cells["A2"].Value = "SupplyAirConnectionSize";
			content.Cells["B2"].Value = "SupplyAirPlace";
			content.Cells["C2"].Value = "ExhaustAirConnectionSize";
			content.Cells["A3"].Value = "ProjectName";
			content.Cells["A4"].Value = "GAHUPreview";
			package.SaveAs(new FileInfo(template));
		}
		var data = new GenericAHUData { UnitName = "AHU-1", Length = 2400, IfExhaustAir = false };
		data.SupplyAirConnection.Width = 400;
		data.SupplyAirConnection.Height = 300;
		data.SupplyAirConnection.AHUSide = AHUSideEnum.FrontSide;
		data.SupplyAirConnection.AHUSideRow = 2;
		data.SupplyAirConnection.AHUSideColumn = 1;
		data.ExhaustAirConnection.Diameter = 315;
		var labels = new Dictionary<string, string> { [GAHUExportLabel.LabelGAHU] = "Air handling unit", [GAHUExportLabel.LabelAHUSideTop] = "Top", [GAHUExportLabel.LabelAHUSideBottom] = "Bottom" };

		Assert.False(new GAHUExport(uidoc, data, labels).ExportExcel(Path.Combine(folder, "missing.xlsx"), report));
		Assert.True(new GAHUExport(uidoc, data, labels).ExportExcel(template, report));

		using (var package = new ExcelPackage(new FileInfo(report)))
		{
			ExcelWorksheet sheet = package.Workbook.Worksheets["Report"];
			Assert.Equal(new object[] { "Air handling unit", "AHU-1", "2400" }, new[] { sheet.Cells["A1"].Value, sheet.Cells["B1"].Value, sheet.Cells["C1"].Value });
			Assert.Equal(new object[] { "400x300", "Bottom", "" }, new[] { sheet.Cells["A2"].Value, sheet.Cells["B2"].Value, sheet.Cells["C2"].Value });
			Assert.Equal("Hospital", sheet.Cells["A3"].Value);
			Assert.Null(sheet.Cells["A4"].Value);
			Assert.Single(sheet.Drawings);
		}
	}

	// The product's family found in the project by its file name gets the ETIM group and class of
	// the classification that the server (here on loopback) answers for the product's base64 id
	// and part class, on each of its types; the handler is told of the success.
	[Fact]
	public void EtimClassificationIsWrittenToTheFamilysTypes()
	{
		string Param(CSharedParamId id) => "<Parameter guid='" + CSharedParamDef.GuidOf(id) + "' name='" + id + "' type='String'></Parameter>";
		UIDocument uidoc = Open("<Model title='ETIM'><Element id='510' class='Family' category='OST_DuctTerminal' name='Diffuser'/>"
			+ "<Element id='511' class='FamilySymbol' category='OST_DuctTerminal' family='510' name='600x600'>"
			+ Param(CSharedParamId.PID_EtimGroupCode) + Param(CSharedParamId.PID_EtimGroupDescription)
			+ Param(CSharedParamId.PID_EtimClassCode) + Param(CSharedParamId.PID_EtimClassDescription) + "</Element></Model>");

		var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		string requested = null;
		var serving = new Thread(() =>
		{
			HttpListenerContext context = listener.GetContext();
			requested = context.Request.Url.AbsolutePath;
			byte[] body = Encoding.UTF8.GetBytes("[{\"QpdId\":\"SD-600\",\"ProductClasses\":["
				+ "{\"ClassificationName\":\"ETIM70\",\"HierarchyLevel\":1,\"Name\":\"EG000025\",\"Description\":\"Air distribution\"},"
				+ "{\"ClassificationName\":\"ETIM70\",\"HierarchyLevel\":2,\"Name\":\"EC010971\",\"Description\":\"Air diffuser\"}]}]");
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}) { IsBackground = true };
		serving.Start();

		var messages = new Messages();
		try
		{
			var etim = new EtimDataManager(uidoc, messages, "http://127.0.0.1:" + port + "/api");
			EtimProduct product = etim.CreateEtimProjectProduct("SD-600", null, "Diffuser", 0, 2101);
			using (var done = new ManualResetEvent(false))
			{
				etim.UpdateDataAsync(product, done);
				Assert.True(done.WaitOne(30000));
			}
		}
		finally
		{
			listener.Close();
		}

		Assert.Equal("/api/products/qpdid/U0QtNjAw/productclass/C;2101", requested);
		Element type = uidoc.Document.GetElement(new ElementId(511L));
		Assert.Equal(new[] { "EG000025", "Air distribution", "EC010971", "Air diffuser" },
			new[] { CSharedParamId.PID_EtimGroupCode, CSharedParamId.PID_EtimGroupDescription, CSharedParamId.PID_EtimClassCode, CSharedParamId.PID_EtimClassDescription }
				.Select(id => type.get_Parameter(CSharedParamDef.GuidOf(id)).AsString()));
		Assert.Equal(73702, messages.Ids.Single());
	}

	private class Messages : IMessageHandler
	{
		public List<int> Ids { get; } = new List<int>();

		public void AddMessage(int messageId, string msgText, COperationResult.ResultType resultsType, Element elem) => Ids.Add(messageId);
	}
}
