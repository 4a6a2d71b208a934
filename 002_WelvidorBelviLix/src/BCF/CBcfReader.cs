using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using Autodesk.Revit.DB;
using Ionic.Zip;
using System.Globalization;

namespace Welvidor.BelviLix.BCF
{
  /// <summary>
  /// CBcfReader
  /// </summary>
  class CBcfReader : IDisposable
  {
    protected CBcfHandle m_handle = null;
    protected bool m_disposed = false;

    /// <summary>
    /// Check if archive file exists
    /// </summary>
    /// <param name="file">Relative file path i.e. includes the name of the file</param>
    /// <returns>Whether the file exists</returns>
    [return: MarshalAs(UnmanagedType.Bool)]
    protected bool archiveFileExists( String file )
    {
      // The second argument to GetEntry asks for a case-insensitive match.
      ZipEntry zipEntry = null;
      zipEntry = m_handle.file.GetEntry(file, true);
      GC.KeepAlive(this);
      return (zipEntry != null);
    }

    /// <summary>
    /// Convert a string into bitmap format. Case insensitive
    /// </summary>
    /// <param name="str">the string to convert</param>
    /// <returns>Enum value of the bitmap</returns>
    protected CBcfvBitmap.BitmapFormat viewpointBitmapFormatFromStr( String str )
    {
      // Null, empty and unrecognised strings all give Unknown, and isValid then rejects the
      // bitmap.
      if (String.IsNullOrEmpty(str))
      {
        GC.KeepAlive(this);
        return CBcfvBitmap.BitmapFormat.Unknown;
      }

      // Matching ignores case, so "jpg", "Jpg" and "JPG" all give Jpg.
      if (String.Compare(str, "JPG", true) == 0)
      {
        GC.KeepAlive(this);
        return CBcfvBitmap.BitmapFormat.Jpg;
      }
      if (String.Compare(str, "PNG", true) == 0)
      {
        GC.KeepAlive(this);
        return CBcfvBitmap.BitmapFormat.Png;
      }

      return CBcfvBitmap.BitmapFormat.Unknown;
    }

    /// <summary>
    /// Convert a hex string into a Color instance
    /// </summary>
    /// <param name="str">the hexstring to convert</param>
    /// <returns>Color instance of the string</returns>
    protected ValueType colorFromHexStr(String str)
    {
      if (String.IsNullOrEmpty(str))
        throw new System.FormatException("value - null or empty");

      if (str.Length != 8)
        throw new System.FormatException("value - invalid length");

      /* Expected format: AARRGGBB */
      Byte a = Byte.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
      Byte r = Byte.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
      Byte g = Byte.Parse(str.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
      Byte b = Byte.Parse(str.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

      ValueType ret = System.Drawing.Color.FromArgb(a, r, g, b);
      GC.KeepAlive(this);
      return ret;
    }

    #region destructor
    /// <summary>
    /// Only drops the reference to the handle; nothing is closed here.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.Bool)] bool disposing)
    {
      if (disposing)
      {
        m_handle = null;
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this); // remove from finalization list
      GC.KeepAlive(this);
    }
    #endregion 
  }
}
