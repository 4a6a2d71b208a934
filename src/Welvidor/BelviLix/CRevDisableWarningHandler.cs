/*
 * Hides chosen Revit warnings while an instance is alive. A constructor gathers failure definition
 * ids into a set and creates a CRevFailureEventHandler, which subscribes handleFailures to the
 * application's FailuresProcessing event. On each event, handleFailures deletes each
 * warning-severity message whose definition id is in the set and leaves the others. Dispose
 * disposes that handler, which unsubscribes it. The class has no finalizer, so an instance that is
 * never disposed stays subscribed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.ApplicationServices;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// This class adds and removes revit warning event handler to trigger. 
  /// This is used to disable the warning messages.
  /// </summary>
  public class CRevDisableWarningHandler: IDisposable
  {
    protected CRevFailureEventHandler m_handler;
    protected HashSet<FailureDefinitionId> m_warnings;

    /// <summary>
    /// Constructor of Revit warning event handler.
    /// </summary>
    /// <param name="app">Revit application.</param>
    /// <param name="warnings">Warnings to be hidden.</param>
    public CRevDisableWarningHandler(Application app, ICollection<FailureDefinitionId> warnings)
    {
      if (app == null)
      {
        throw new System.ArgumentException("app is null");
      }
      if (warnings == null)
      {
        throw new System.ArgumentException("warnings is null");
      }
      // Null entries are skipped and duplicates collapse in the set; an empty collection is
      // accepted and yields a handler that deletes nothing.
      m_warnings = new HashSet<FailureDefinitionId>();
      foreach (FailureDefinitionId fd in warnings)
      {
        if (fd != null)
        {
          m_warnings.Add(fd);
        }
      }
      // The subscription is made last, so the set is complete before any event can reach
      // handleFailures.
      m_handler = new CRevFailureEventHandler(app, new EventHandler<FailuresProcessingEventArgs>(handleFailures));
    }

    /// <summary>
    /// Constructor of BelviLix Revit warning event handler.
    /// </summary>
    /// <param name="app">Revit application.</param>
    /// <param name="warning">Failure definition Id to be hidden.</param>
    public CRevDisableWarningHandler(Application app, FailureDefinitionId warning)
    {
      if (app == null)
      {
        throw new System.ArgumentException("app is null");
      }
      if (warning == null)
      {
        throw new System.ArgumentException("warning is null");
      }
      m_warnings = new HashSet<FailureDefinitionId>();
      m_warnings.Add(warning);
      m_handler = new CRevFailureEventHandler(app, new EventHandler<FailuresProcessingEventArgs>(handleFailures));
    }

    private void releaseResources()
    {
      CRevFailureEventHandler revFailureEventHandler = this.m_handler;
      if (revFailureEventHandler != null)
      {
        revFailureEventHandler.Dispose();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Only FailureSeverity.Warning messages are fetched, so errors are never deleted here.
    /// Example: with ids A in the set and B not, A's warning is deleted and B's remains for Revit
    /// to show.
    /// </summary>
    protected void handleFailures(object sender, FailuresProcessingEventArgs eventArgs)
    {
      FailuresAccessor failuresAccessor = null;
      IList<FailureMessageAccessor> list = null;
      FailureDefinitionId id;
      id = null;
      if (eventArgs == null)
      {
          return;
      }
      failuresAccessor = eventArgs.GetFailuresAccessor();
      if (failuresAccessor == null)
      {
        GC.KeepAlive(this);
        return;
      }
      list = failuresAccessor.GetFailureMessages(FailureSeverity.Warning);
      if (list == null)
      {
        GC.KeepAlive(this);
        return;
      }
      foreach (FailureMessageAccessor failure in list)
      {
        if (failure != null)
        {
          id = failure.GetFailureDefinitionId();
          if (id != null)
          {
            if (m_warnings.Contains(id))
            {
              failuresAccessor.DeleteWarning(failure);
            }
          }
        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Only the disposing path releases the handler; with false nothing happens.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }

    /// <summary>
    /// Dispose is the only path that unsubscribes the event handler.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
