/*
 * Downloads the news text for the given Revit and BelviLix versions from the configured "MagiNews"
 * endpoint on a background task and shows it in an info message; failures are only logged as
 * warnings.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using RenriRix;

namespace DalneNex.Connect.Revit;

/// <summary>
/// Fetches the news for this Revit and BelviLix version from the news service (the configuration's
/// "MagiNews" endpoint) in the background and shows them.
/// </summary>
public class MagiNewsHandler
{
	private const string NewsEndpointKey = "MagiNews";

	private readonly string platformVersion;

	private readonly string belvilixVersion;

	private CancellationTokenSource cancellation;

	public MagiNewsHandler(string platformVersion, string belvilixVersion)
	{
		this.platformVersion = platformVersion;
		this.belvilixVersion = belvilixVersion;
	}

	public void LaunchMagiNews()
	{
		string url = ConfigManager.Endpoint.GetUrl(NewsEndpointKey);
		if (string.IsNullOrEmpty(url))
		{
			ErrorUtils.LogMessage("No news service in the configuration.");
			return;
		}
		// Each launch makes a new source, and CloseMagiNews cancels only the most recent one.
		cancellation = new CancellationTokenSource();
		CancellationToken token = cancellation.Token;
		Task.Run(() =>
		{
			try
			{
				using WebClient client = new WebClient();
				// Null versions are sent as empty values, so platformVersion "24.1" with a null
				// BelviLix version gives "?revit=24.1&belvilix=".
				string news = client.DownloadString($"{url}?revit={Uri.EscapeDataString(platformVersion ?? string.Empty)}&belvilix={Uri.EscapeDataString(belvilixVersion ?? string.Empty)}");
				// Cancelling does not stop a download already under way; this check drops its
				// result instead of showing it.
				if (!token.IsCancellationRequested && !string.IsNullOrWhiteSpace(news))
				{
					ErrorUtils.ShowInfoMessage(news);
				}
			}
			catch (Exception ex)
			{
				ErrorUtils.LogMessage("News not available: " + ex.Message, ConnectErrorLevel.WARNING);
			}
		}, token);
	}

	public void CloseMagiNews()
	{
		cancellation?.Cancel();
	}
}
