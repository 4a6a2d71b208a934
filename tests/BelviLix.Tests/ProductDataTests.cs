/*
 * Checks that a product's zip is downloaded and unpacked. The test puts a zip holding one .rfa
 * entry into a temporary folder laid out like the API path and serves that folder with a local
 * ProductDataServer at the configured QPD API URL. ProductDataHandler.HandleProductDataStreams
 * must then fill the product's RFA flag, file name and stream from the zip.
 */
using System;
using System.IO;
using System.IO.Compression;
using RenriRix;
using RenriRix.Data;
using RenriRix.Handlers;
using Xunit;

namespace BelviLix.Tests;

[Collection("RevitHost start")]
public class ProductDataTests
{
	[Fact]
	public void ProductZipIsDownloadedFromTheConfiguredServerAndUnzipped()
	{
		// Starts the host with BelviLix.addin from the test output folder. Its text output goes to
		// a StringWriter that is never read.
		new RevitHost.Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelviLix.addin"), new StringWriter()).Start();
		string folder = Path.Combine(Path.GetTempPath(), "cjobs-products-" + Guid.NewGuid().ToString("N"));
		// The zip file itself is named 'revit'. Its path ends in the product reference 'p-1' and
		// the platform 'revit' that are passed to the handler below.
		string zipPath = Path.Combine(folder, "api", "connect", "attachment", "p-1", "revit");
		Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
		using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
		{
			using StreamWriter writer = new StreamWriter(zip.CreateEntry("ELTEZA_Circular.rfa").Open());
			writer.Write("family bytes");
		}
		ProductData data = new ProductData { ProductCode = "EZ-CIRC-100", ProductReference = "p-1", HasZipAvailableOnCloud = true };

		// The handler runs inside the using block, so the server is still serving when the
		// download happens and is disposed only afterwards.
		using (ProductDataServer.Server server = new ProductDataServer.Server(ConfigManager.Endpoint.GetUrl(DalneNexUrl.QpdApi), folder))
		{
			server.Start();
			ProductDataHandler.HandleProductDataStreams(data, new DalneNexConnectionInfo { Platform = "revit" }, null);
		}

		Assert.True(data.UseRfa);
		Assert.Equal("ELTEZA_Circular.rfa", data.QpdRfaFileName);
		// The stream holds the unzipped entry's text, not the zip bytes.
		Assert.Equal("family bytes", new StreamReader(data.RfaStream).ReadToEnd());
	}
}
