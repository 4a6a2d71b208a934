/*
 * Checks that an issue report built after a warning has been logged carries that log entry, the
 * application name and a public key hash.
 */
using System;
using System.IO;
using RenriRix;
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Handlers;
using Xunit;

namespace BelviLix.Tests;

[Collection("RevitHost start")]
public class IssueReportTests
{
	[Fact]
	public void IssueReportCarriesTheSessionAndTheKeyItIsEncryptedFor()
	{
		new RevitHost.Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelviLix.addin"), new StringWriter()).Start();
		// The warning is logged before the report is created, so it is expected among the report's
		// logs.
		ErrorHandler.LogError("download of p-1 failed", ErrorLevel.WARNING);

		Report report = ReportHandler.CreateReport(ReportType.Issue);

		Assert.Contains(report.Data.Logs, entry => entry.FriendlyMessage == "download of p-1 failed");
		Assert.Equal("DalneNex.Connect.App", report.Data.Application.Name);
		Assert.Equal(64, report.Meta.PublicKeyHash.Length);
	}
}
