// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): file, number, registry and document helpers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Microsoft.Win32;

namespace Welvidor.RevitCommonUtils;

public static partial class StaticUtils
{
	/// <summary>The registry key (under the product's key) of the room and space settings.</summary>
	public static readonly string roomSpaceRegCategory = "RoomSpace";

	/// <summary>The temporary folder, ending with a separator.</summary>
	public static string getTempPath() => Path.GetTempPath();

	/// <summary>Deletes the file when it is there; true when it is gone.</summary>
	public static bool deleteDiskFile(string path)
	{
		try
		{
			if (File.Exists(path))
				File.Delete(path);
			return true;
		}
		catch (IOException)
		{
			return false;
		}
		catch (UnauthorizedAccessException)
		{
			return false;
		}
	}

	/// <summary>Saves the document under the path, over an existing file.</summary>
	public static bool saveDocumentAs(Document doc, string path)
	{
		doc.SaveAs(path, new SaveAsOptions { OverwriteExistingFile = true });
		return true;
	}

	/// <summary>Reads a number written with a point or a comma; false when it is none.</summary>
	public static bool StringToDouble(string text, ref double value)
	{
		if (string.IsNullOrWhiteSpace(text))
			return false;
		if (!double.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double v))
			return false;
		value = v;
		return true;
	}

	/// <summary>The number in the text, 0 when there is none.</summary>
	public static double StringToDouble(string text)
	{
		double v = 0.0;
		StringToDouble(text, ref v);
		return v;
	}

	/// <summary>Reads a text value of a registry key given with its hive ("HKEY_LOCAL_MACHINE\...").</summary>
	public static bool readStringFromRegistry(string keyPath, string name, ref string value)
	{
		try
		{
			if (Registry.GetValue(keyPath, name, null) is string s)
			{
				value = s;
				return true;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is IOException || e is System.Security.SecurityException)
		{
		}
		return false;
	}

	/// <summary>The connector data of the family, read from a placed instance of one of its types; null when none is placed.</summary>
	public static CConnectorInfoArray familyConnectorData(Family family)
	{
		FamilyInstance instance = Welvidor.RevitAPI.Element.ElementIterGeneric.Elements<FamilyInstance>(family.Document)
			.FirstOrDefault(i => i.Symbol?.Family?.Id == family.Id && i.MEPModel?.ConnectorManager != null);
		if (instance == null)
			return null;
		CConnectorInfoArray result = new CConnectorInfoArray();
		foreach (Connector c in instance.MEPModel.ConnectorManager.Connectors)
		{
			bool primary = c.GetMEPConnectorInfo().IsPrimary;
			bool electrical = c.Domain == Domain.DomainElectrical;
			result.connectorInfoSet.Add(new CConnectorInfo(c.Id, primary, electrical && primary, electrical && !primary));
		}
		return result;
	}
}
