/*
 * Checks that a trace line written after the handler starts listening is already in its file
 * before the handler is closed.
 */
using System.Diagnostics;
using System.IO;
using RenriRix.Handlers;
using Xunit;

namespace BelviLix.Tests;

public class TraceToFileTests
{
	[Fact]
	public void TraceLinesReachTheFileAtOnce()
	{
		string file = Path.GetTempFileName();
		TraceToFileHandler handler = new TraceToFileHandler(file);
		handler.StartListening();

		Trace.WriteLine("insert started");
		Trace.Listeners.Remove(handler);

		// The file is read before Close, so the assertion fails if writes wait for a flush.
		string text = File.ReadAllText(file);
		handler.Close();
		Assert.Contains("insert started", text);
	}
}
