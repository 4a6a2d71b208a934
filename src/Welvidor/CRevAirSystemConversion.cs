/*
 * Sets up the air-system conversion's working lists, a set of failed family ids and a threaded
 * progress bar. On disposal it tears the progress bar down before the base class.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor
{
namespace BelviLix
{
  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|R|e|v|A|i|r|S|y|s|t|e|m|C|o|n|v|e|r|s|i|o|n|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  public partial class CRevAirSystemConversion : CRevConvertableBase
  {
    public CRevAirSystemConversion(Document projectDocument) : base(projectDocument)
    {
      bool constructed = false;
      try
      {
        m_convertableSystems = new List<CRevConvertableSystem>();
        m_convertableSymbols = new List<FamilySymbol>();
        m_failedFamilyIds = new HashSet<long>();
        m_progressBar = new CRevThreadedProgressBar();
        constructed = true;
      }
      finally
      {
        // If any allocation above throws, the object never reaches a caller, so the base resources
        // are released here.
        if(!constructed)
        {
          base.Dispose(true);
        }
      }
    }

    private void releaseProgressBar()
    {
      CRevThreadedProgressBar progressBar = m_progressBar;
      if(progressBar != null)
      {
        ((IDisposable)progressBar).Dispose();
      }
      GC.KeepAlive(this);
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        try
        {
          // The progress bar goes first, and the finally lets the base release run even when its
          // disposal throws.
          releaseProgressBar();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }
  }
} // End of namespace BelviLix.
}; // End of namespace Welvidor.
