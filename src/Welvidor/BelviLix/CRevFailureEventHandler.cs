/*
 * Binds a handler to the Revit application's FailuresProcessing event for an instance's lifetime.
 * Both constructors store the application and handler and subscribe at once, and Dispose removes
 * the same stored delegate. One constructor takes any caller-supplied handler. The other creates
 * its own CRevDefaultFailureResolution and picks handleWarningsEvent or handleFailuresEvent. Each
 * of those passes the event's failures accessor to that processor and returns its result to Revit.
 */
using System;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// This class adds and removes revit failure event handler.
  /// </summary>
  public class CRevFailureEventHandler : IDisposable
  {
    /// <summary>
    /// Only the constructor taking hideOnlyWarnings creates this; after the other constructor it
    /// stays null and failureProcessor returns null.
    /// </summary>
    private CRevDefaultFailureResolution m_failProcessor;
    private EventHandler<FailuresProcessingEventArgs> m_eventHandler;
    private Application m_app;

    /// <summary>
    /// Constructor of Revit failure event handler.
    /// </summary>
    /// <param name="app">Revit application.</param>
    /// <param name="eventHandler">Event handler.</param>
    public CRevFailureEventHandler(Application app, EventHandler<FailuresProcessingEventArgs> eventHandler)
    {
      m_app = app;
      m_eventHandler = eventHandler;
      registerEvent();
    }

    public CRevFailureEventHandler(Application app, bool hideOnlyWarnings)
    {
      this.m_app = app;
      this.m_failProcessor = new CRevDefaultFailureResolution();
      // True routes events through PreprocessWarnings and false through PreprocessFailures on the
      // processor.
      if (hideOnlyWarnings)
      {
        this.m_eventHandler = new EventHandler<FailuresProcessingEventArgs>(this.handleWarningsEvent);
      }
      else
      {
        this.m_eventHandler = new EventHandler<FailuresProcessingEventArgs>(this.handleFailuresEvent);
      }
      this.registerEvent();
    }

    private void releaseResources()
    {
      this.unregisterEvent();
    }

    /// <summary>
    /// Exposes the processor so callers can reach it, for example its failedElements list.
    /// </summary>
    public CRevDefaultFailureResolution failureProcessor
    {
      get
      {
        CRevDefaultFailureResolution failProcessor;
        failProcessor = m_failProcessor;
        return failProcessor;
      }
    }

    /// <summary>
    /// Remove Revit failure event handler.
    /// </summary>
    public void unregisterEvent()
    {
      // Removes the delegate stored in m_eventHandler, the same one registerEvent added.
      m_app.FailuresProcessing -= m_eventHandler;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Handle failures events in failure resolution
    /// </summary>
    public void handleFailuresEvent(object sender, FailuresProcessingEventArgs eventArgs)
    {
      Autodesk.Revit.DB.FailuresAccessor fa = null;
      fa = eventArgs.GetFailuresAccessor();
      FailureProcessingResult res = m_failProcessor.PreprocessFailures(fa);
      // The processor's FailureProcessingResult is handed back to Revit as the outcome of this
      // processing pass.
      eventArgs.SetProcessingResult(res);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Handle warnings events in failure resolution
    /// </summary>
    public void handleWarningsEvent(object sender,
      FailuresProcessingEventArgs eventArgs)
    {
      Autodesk.Revit.DB.FailuresAccessor fa = null;
      fa = eventArgs.GetFailuresAccessor();
      FailureProcessingResult res = m_failProcessor.PreprocessWarnings(fa);
      eventArgs.SetProcessingResult(res);
      GC.KeepAlive(this);
    }

    private void registerEvent()
    {
      m_app.FailuresProcessing += m_eventHandler;
      GC.KeepAlive(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
