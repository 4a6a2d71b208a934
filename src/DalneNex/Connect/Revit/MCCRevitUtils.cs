using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Microsoft.Win32;

namespace DalneNex.Connect.Revit;

/// <summary>
/// Helpers of the Connect modules for Revit.
/// </summary>
public static class MCCRevitUtils
{
	private const string BelviLixRegistryKey = @"HKEY_CURRENT_USER\SOFTWARE\Privoza\BelviLix Plugin";

	public static UIControlledApplication Application { get; set; }

	/// <summary>
	/// The culture name of the UI language: the language chosen in BelviLix for this Revit version
	/// (<paramref name="belvilixLanguage"/> is then true), else Revit's own.
	/// </summary>
	public static string GetUILanguage(string versionNumber, LanguageType language, out bool belvilixLanguage)
	{
		string belvilixUILanguage = Registry.GetValue(BelviLixRegistryKey + @"\" + versionNumber, "Language", null) as string;
		belvilixLanguage = !string.IsNullOrEmpty(belvilixUILanguage);
		return belvilixLanguage ? belvilixUILanguage : GetCultureName(language);
	}

	private static string GetCultureName(LanguageType language)
	{
		return language switch
		{
			LanguageType.German => "de-DE",
			LanguageType.Spanish => "es-ES",
			LanguageType.French => "fr-FR",
			LanguageType.Italian => "it-IT",
			LanguageType.Dutch => "nl-NL",
			LanguageType.Chinese_Simplified => "zh-CN",
			LanguageType.Chinese_Traditional => "zh-TW",
			LanguageType.Japanese => "ja-JP",
			LanguageType.Korean => "ko-KR",
			LanguageType.Russian => "ru-RU",
			LanguageType.Czech => "cs-CZ",
			LanguageType.Polish => "pl-PL",
			LanguageType.Hungarian => "hu-HU",
			LanguageType.Brazilian_Portuguese => "pt-BR",
			LanguageType.English_GB => "en-GB",
			_ => "en-US"
		};
	}
}
