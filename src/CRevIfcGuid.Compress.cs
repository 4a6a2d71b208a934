using System;
using System.Globalization;

partial class CRevIfcGuid
{
    private const string IfcGuidChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

    /// <summary>
    /// The 22-character IFC form of a guid: its 128 bits, in the guid's written order, as base-64
    /// digits of the IFC alphabet, most significant first.
    /// </summary>
    public static string toIfcGuid(Guid guid)
    {
        string hex = guid.ToString("N");
        ulong high = ulong.Parse(hex.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        ulong low = ulong.Parse(hex.Substring(16, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        char[] chars = new char[22];
        for (int i = 21; i >= 0; i--)
        {
            chars[i] = IfcGuidChars[(int)(low & 0x3F)];
            low = (low >> 6) | (high << 58);
            high >>= 6;
        }
        return new string(chars);
    }
}
