using System;
using System.Globalization;
using System.Threading;

namespace DalneNex.Connect.Revit;

/// <summary>
/// Sets the thread's UI culture for its lifetime and puts the previous one back when disposed.
/// </summary>
public sealed class CultureSettings : IDisposable
{
	private readonly CultureInfo previousUICulture;

	public CultureSettings(string uiLanguage)
	{
		previousUICulture = Thread.CurrentThread.CurrentUICulture;
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLanguage);
	}

	public void Dispose()
	{
		Thread.CurrentThread.CurrentUICulture = previousUICulture;
	}
}
