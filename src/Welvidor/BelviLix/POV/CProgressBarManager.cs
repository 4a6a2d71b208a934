using System;
using System.Windows.Forms;

namespace Welvidor.BelviLix.POV
{
  internal partial class CProgressBar : IDisposable
  {
    // Store the single progress bar in this class.
    protected CProgressBarWithDelay m_progress = null;

    protected string m_progressText;

    protected int m_startValue;
    protected int m_endValue;
    protected int m_currentValue;

    protected int m_stepSize;
    protected int m_numSteps;
    protected int m_numStepsDone;
    protected int m_numStepsShown;

    protected bool m_isCanceled = false;

    public bool isCanceled
    {
      get
      {
        bool returnValue = m_isCanceled;
        return returnValue;
      }
      set
      {
        m_isCanceled = value;
      }
    }

    /// <summary>
    /// Polls the progress window for cancel. Returns false when no window is open. A cancel seen
    /// here sticks in m_isCanceled and is never cleared by a later poll.
    /// </summary>
    public bool update()
    {
      bool returnValue;
      if (m_progress == null)
      {
        returnValue = false;
      }
      else
      {
        bool isCanceled = m_progress.isCanceled();
        if (isCanceled)
        {
          m_isCanceled = true;
        }
        returnValue = isCanceled;
      }
      return returnValue;
    }

    #region IDisposable code
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Free managed resources.
        closeProgress();
      }
      else
      {
        // Free unmanaged resources.
      }
    }

    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(Boolean) above.
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion
  }  // class CProgressBar

  // Use: using (CProgressBarStep progStep = new CProgressBarStep(progress, bool))
  internal class CProgressBarStep : IDisposable
  {
    protected CProgressBar m_progress;
    protected bool m_addStats;

    /// <summary>
    /// addStats is handed to step() on every dispose; the other constructor passes false.
    /// </summary>
    public CProgressBarStep(CProgressBar progress, bool addStats)
    {
      m_progress = progress;
      m_addStats = addStats;
    }

    public CProgressBarStep(CProgressBar progress)
    {
      m_progress = progress;
      m_addStats = false;
    }

    private void stepProgress()
    {
      // step() returning false means the user canceled; that is copied onto the shared bar so
      // later checks of isCanceled stop the work.
      if (m_progress != null && !m_progress.step(m_addStats))
      {
        // Progress bar has been canceled.
        m_progress.isCanceled = true;
      }
      GC.KeepAlive(this);
    }

    #region IDisposable code
    /// <summary>
    /// The step is counted when the using block ends, so a block left early by return or exception
    /// still advances the bar.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Free managed resources.
        stepProgress();
      }
      else
      {
        // Free unmanaged resources.
      }
    }

    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(Boolean) above.
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion
  }  // class CProgressBarStep
}  // namespace Welvidor.BelviLix.POV
