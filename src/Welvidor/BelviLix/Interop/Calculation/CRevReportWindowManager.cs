/*
 * Highlights elements in a Revit view for a report window and resolves calculation ids to live
 * elements through elementMapper. Highlights are temporary red background overrides created inside
 * one transaction and kept in m_currentHighLights. revertActiveHighlight later disposes them,
 * again inside transactions. The constructor subscribes to ViewActivating so the first activated
 * view is remembered. elementMapper must be assigned before ids can be resolved in either
 * direction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Interop.Calculation
{
  internal partial class CRevReportWindowManager
  {
    private Autodesk.Revit.UI.UIApplication m_uiApp;

    private List<CRevDetailedElement> m_currentElements;

    private List<ElementsTemporaryGraphicOverride> m_currentHighLights;

    private Autodesk.Revit.DB.View m_viewtoChange;

    private List<ElementId> m_lastHighlightedElementIds;

    public event EventHandler<Autodesk.Revit.DB.Document> projectChanging;

    public event EventHandler projectChanged;

    public List<ElementId> lastHighlightedElementIds => this.m_lastHighlightedElementIds;

    public CRevReportWindowManager(Autodesk.Revit.UI.UIApplication uiapp)
    {
      this.m_uiApp = uiapp;
      this.m_viewtoChange = (Autodesk.Revit.DB.View) null;
      this.m_lastHighlightedElementIds = new List<ElementId>();
      this.m_currentElements = new List<CRevDetailedElement>();
      this.m_currentHighLights = new List<ElementsTemporaryGraphicOverride>();
      this.m_uiApp.ViewActivating += new EventHandler<ViewActivatingEventArgs>(this.onViewActivating);
      // KeepAlive keeps this instance reachable up to this point, and the same call ends the other
      // methods.
      GC.KeepAlive((object) this);
    }

    private CRevDetailedElement fetchElement(Autodesk.Revit.DB.Document doc, long refId)
    {
      // Returns null in three cases: no mapper is set, the id is unknown, or the Revit element
      // behind it is no longer valid, for example after deletion.
      if (this.elementMapper != null)
      {
        CRevDetailedElement obj = this.elementMapper.Element(refId);
        if (obj != null && obj.ApiElement.IsValidObject)
        {
          GC.KeepAlive((object) this);
          return obj;
        }
      }
      return null;
    }

    private long fetchMapId(CRevDetailedElement dElem)
    {
      // -1 is the result when no mapper is assigned.
      long num = -1;
      if (this.elementMapper != null)
        num = this.elementMapper.Mapping(dElem, false);
      GC.KeepAlive((object) this);
      return num;
    }

    public CRevCalculationIdMapping elementMapper { get; set; }

    private void onViewActivating(object sender, ViewActivatingEventArgs e)
    {
      // Only the first activated view is recorded. Later activations leave it unchanged until the
      // field is reset to null.
      if (this.m_viewtoChange == null)
        this.m_viewtoChange = e.NewActiveView;
      GC.KeepAlive((object) this);
    }

    private void applyElementHighlight(Autodesk.Revit.DB.View v, List<Element> eList)
    {
      // The list is emptied before the new overrides are added, so afterwards it holds only the
      // overrides from this call.
      this.m_currentHighLights.Clear();
      using (Transaction transaction1 = new Transaction(v.Document))
      {
        transaction1.Start("Element(s) highlight");
        for (int index = 0; index < eList.Count; ++index)
        {
          Element element = eList[index];
          this.m_currentHighLights.Add(new ElementsTemporaryGraphicOverride(OverrideType.BACKGROUND, CRevReportWindowManager.sm_hlColor, v, element));
        }
        transaction1.Commit();
      }
      GC.KeepAlive((object) this);
    }

    private void revertActiveHighlight()
    {
      Transaction transaction1 = (Transaction) null;
      if (this.m_currentHighLights != null)
      {
        Autodesk.Revit.DB.Document document1 = (Autodesk.Revit.DB.Document) null;
        for (int index = 0; index < this.m_currentHighLights.Count; ++index)
        {
          ElementsTemporaryGraphicOverride temporaryGraphicOverride = this.m_currentHighLights[index];
          // Null entries are skipped and never start a transaction.
          if (temporaryGraphicOverride != null )
          {
            if (document1 == null)
              document1 = temporaryGraphicOverride.View.Document;
            // A transaction is started for the first override, and again whenever an override's
            // document differs from the first document seen, after committing the open one. This
            // way each dispose runs inside a transaction on its own view's document.
            if (document1 != temporaryGraphicOverride.View.Document || transaction1 == null)
            {
              if (transaction1 != null && transaction1.HasStarted())
                transaction1.Commit();
              transaction1 = new Transaction(temporaryGraphicOverride.View.Document);
              transaction1.Start("Element(s) highlight");
            }
            temporaryGraphicOverride.Dispose();
          }
        }
        this.m_currentHighLights.Clear();
        // Commits the last transaction opened in the loop.
        if (transaction1 != null && transaction1.HasStarted())
          transaction1.Commit();
      }
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Pure red (255, 0, 0), used as the background colour of every highlight.
    /// </summary>
    private static Color sm_hlColor = new Color(byte.MaxValue, (byte) 0, (byte) 0);
  }
}
