// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): turns a product's hex data text into its bytes and back into multibyte hex text.
using System.Collections.Generic;
using System.Globalization;

namespace Welvidor.RevitCommonUtils;

public unsafe partial class CQbDataConverter
{
	public CQbDataConverter(string hexData)
	{
		bytes = new List<byte>();
		for (int i = 0; i + 1 < hexData.Length; i += 2)
		{
			if (!byte.TryParse(hexData.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b))
				break;
			bytes.Add(b);
		}
	}

	public List<byte> bytes { get; }

	/// <summary>Writes the bytes as zero-terminated hex text; the buffer holds at least 4 per byte plus 1.</summary>
	public bool getHexInMultibyte(sbyte* buffer)
	{
		if (buffer == null || bytes.Count == 0)
			return false;
		int n = 0;
		foreach (byte b in bytes)
		{
			string hex = b.ToString("X2", CultureInfo.InvariantCulture);
			buffer[n++] = (sbyte)hex[0];
			buffer[n++] = (sbyte)hex[1];
		}
		buffer[n] = 0;
		return true;
	}
}
