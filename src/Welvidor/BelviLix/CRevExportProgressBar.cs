/*
 * Adapts the threaded progress bar to the IProgress interface. Start and Close do nothing, and
 * Increment moves the bar one step only once it has started.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
  public class CRevExportProgressBar : CRevThreadedProgressBar, IProgress
  {
    public CRevExportProgressBar()
    {
    }

    public void Start()
    {
    }

    public void Increment( int count )
    {
      // The count is not used, so Increment(5) advances the bar exactly one step, and calls made
      // before the bar starts are dropped.
      if (this.isStarted())
      {
        this.step();
      }
    }

    public void Close()
    {

    }
  }
}
