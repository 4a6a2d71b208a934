/*
 * Holds a report definition's native template and system-array pointers, its range, view id, and
 * mass and level names, all exposed read-only, and releases its resources through the dispose
 * pattern.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
  public static partial class CRevBOM
  {
    public partial class CReportDefinition : IDisposable
    {
      protected unsafe MrvBOM.CReportTemplate* m_prepTmpl;
      protected MrvBOM.CReportDefinition.RangeType m_range;
      protected string? m_viewUniqueId;
      protected List<string> m_masses;
      protected List<string> m_levels;
      protected unsafe MrvBOM.CSystemArray* m_psystems;

      public unsafe MrvBOM.CReportTemplate* reportTemplate => this.m_prepTmpl;

      public MrvBOM.CReportDefinition.RangeType range => this.m_range;

      public string? viewUniqueId => this.m_viewUniqueId;

      public List<string> masses => this.m_masses;

      public List<string> levels => this.m_levels;

      public unsafe MrvBOM.CSystemArray* systems => this.m_psystems;

      protected virtual void Dispose(
        [MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        // Resources are released only when disposing is true; a call with false does nothing.
        if (disposing)
          this.releaseResources();
      }

      public void Dispose()
      {
        this.Dispose(true);
        GC.SuppressFinalize((object) this);
        // Keeps the object reachable until SuppressFinalize has run, so it cannot be collected
        // mid-call.
        GC.KeepAlive((object) this);
      }
    }
  }
}
