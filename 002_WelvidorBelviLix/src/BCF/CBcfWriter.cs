using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using Ionic.Zip;
using Autodesk.Revit.DB;


namespace Welvidor.BelviLix.BCF
{
  /// <summary>
  /// CBcfWriter
  /// </summary>  
  class CBcfWriter : IDisposable
  {
    #region inner classes

    /// <summary>
    /// Holds the writer, the pending entries and an error flag that is only read here.
    /// </summary>
    protected class CBatchWriter
    {
      protected CBcfWriter m_writer = null;
      protected IDictionary<String, object> m_entries = null;

      protected bool m_haveError = false;

      public bool haveError
      {
        [return: MarshalAs(UnmanagedType.Bool)]
        get
        {
          return m_haveError;
        }
      }
    }

    #endregion


    protected CBcfHandle m_handle = null;
    protected bool m_disposed = false;

    /// <summary>
    /// Convert a color instance into hex string
    /// </summary>
    /// <param name="value">Color instance</param>
    /// <returns>Color as hex string</returns>
    protected string colorToHexStr(System.Drawing.Color value)
    {
      // Written in A, R, G, B order despite the name, so it reverses colorFromHexStr; digits come
      // out lower-case.
      byte[] abgr = new byte[] { value.A, value.R, value.G, value.B };

      StringBuilder builder = new StringBuilder();

      foreach (byte i in abgr)
      {
        builder.Append(i.ToString("x2"));
      }

      string ret = builder.ToString();

      GC.KeepAlive(this);
      return ret;
    }

    #region destructor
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
