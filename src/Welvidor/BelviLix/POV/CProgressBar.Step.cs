using System;

namespace Welvidor.BelviLix.POV
{
  internal partial class CProgressBar
  {
    /// <summary>
    /// Counts one step done and moves the window on; addStats shows the steps done out of all
    /// in the progress text. Returns false once the user has cancelled.
    /// </summary>
    public bool step(bool addStats)
    {
      m_numStepsDone++;
      m_currentValue = Math.Min(m_currentValue + m_stepSize, m_endValue);
      if (m_progress == null)
      {
        return !m_isCanceled;
      }
      bool goOn = addStats
        ? m_progress.step(string.Format("{0} ({1}/{2})", m_progressText, m_numStepsDone, m_numSteps))
        : m_progress.step();
      if (!goOn)
      {
        m_isCanceled = true;
      }
      return goOn;
    }

    /// <summary>
    /// Closes the progress window, if one is open.
    /// </summary>
    protected void closeProgress()
    {
      if (m_progress != null)
      {
        m_progress.stop();
        m_progress.Dispose();
        m_progress = null;
      }
    }
  }
}
