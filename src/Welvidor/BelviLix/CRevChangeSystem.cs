/*
 * Shared state and helpers for moving a chosen set of Revit elements between MEP systems. The
 * fields hold the document, the chosen elements, the selected system with its connectors, and
 * bookkeeping of original systems and disconnected connections. Domestic hot water gets special
 * treatment: when the selected system has connectors, only connectors inside that set count. Other
 * helpers decide whether base equipment must be disconnected and supply system data, either shared
 * or as a temporary copy. A reset step clears the bookkeeping afterwards. No field is initialized
 * here, so everything the helpers touch must be set first; the reset step calls Clear on the
 * dictionaries and so needs them non-null.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using mrvDiscipline;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
  public class CRevChangeSystem
  {
    protected Document m_document;
    protected List<CRevElement> m_elements;
    protected disciplineId m_disciplineId;
    protected CRevSystemData m_systemData;
    protected MEPSystem m_selectedSystem;
    protected CRevConnectorSet m_selectedSystemConnectors;
    protected Dictionary<CRevConnector, Tuple<string, MEPSystemClassification>> m_originalSystems;
    protected Dictionary<CRevElement, CRevConnectorsNeighboursMapping> m_disconnectedConnections;
    protected Dictionary<CRevElement, List<CRevConnector>> m_disconnected3PortConnections;
    protected List<Tuple<CRevConnector, CRevConnector>> m_couplingNeighbourConnections;
    protected Dictionary<CRevElement, CRevCurveElement> m_disconnectedDuctTerminals;
    protected Dictionary<long, List<int>> m_askedConnections;
    protected bool m_isShowWarnings;

    public bool isShowWarnings
    {
      get => m_isShowWarnings;
      set => m_isShowWarnings = value;
    }

    /// <summary>
    /// Filters the element's end connectors by classification; for domestic hot water with a
    /// non-empty selected connector set, keeps only connectors also in that set. Example: two
    /// matching connectors, one in the selected system, gives a set of one.
    /// </summary>
    protected CRevConnectorSet connectorsBySystemClassification(
      CRevElement elem,
      MEPSystemClassification classification)
      {
        CRevConnectorSet result;
        CRevConnectorSet matchingConnectors = null;
        CRevConnectorSet connectorsInSelectedSystem = null;
        matchingConnectors = elem.endConnectors.connectorsBySystemClassification((int) classification);
        // With no selected connectors, or any other classification, the filter is skipped and all
        // matching connectors are returned.
        if (classification == MEPSystemClassification.DomesticHotWater && this.m_selectedSystemConnectors != null && this.m_selectedSystemConnectors.size != 0)
        {
          connectorsInSelectedSystem = new CRevConnectorSet();
          foreach (CRevConnector connector in matchingConnectors)
          {
            if (this.m_selectedSystemConnectors.contains(connector))
            {
              connectorsInSelectedSystem.addConnector(connector);
            }
          }
          // GC.KeepAlive(this) only keeps this instance reachable up to this point and does not
          // affect the result.
          GC.KeepAlive(this);
          result = connectorsInSelectedSystem;
        }
        else
        {
          result = matchingConnectors;
        }
        return result;
      }

      /// <summary>
      /// Returns true for any classification other than domestic hot water, or when no selected
      /// connectors exist. For domestic hot water it returns true only if one of the element's
      /// mechanical end connectors is in the selected set.
      /// </summary>
      protected bool domesticHotWaterSystemAllowed(MEPSystemClassification classification, CRevElement elem)
      {
        bool returnValue = true;
        if (classification == MEPSystemClassification.DomesticHotWater && this.m_selectedSystemConnectors != null && this.m_selectedSystemConnectors.size != 0)
        {
          foreach (CRevConnector con in elem.endConnectorsMechanical)
          {
            if (this.m_selectedSystemConnectors.contains(con))
            {
              GC.KeepAlive(this);
              return true;
            }
          }
          GC.KeepAlive(this);
          returnValue = false;
        }
        return returnValue;
      }

      /// <summary>
      /// Returns true if the connector's owner is among the chosen elements. Otherwise it scans the
      /// owner's system, and each element there in one of the four listed categories must also be
      /// chosen. A system with no such elements also yields true.
      /// </summary>
      protected bool shouldBaseEquipmentBeDisconnected(CRevConnector baseEquipmentCon)
      {
        bool returnValue = false;
        foreach (CRevElement chosenElement in this.m_elements)
        {
          if (chosenElement.ElemID == baseEquipmentCon.owner.Id)
          {
            returnValue = true;
          }
        }
        if (!returnValue)
        {
          // Example: the owner is not chosen and the system holds two elements of a listed
          // category; if only one is chosen the result is false, and if both are chosen it is
          // true.
          foreach (Autodesk.Revit.DB.Element el in CRevSystem.elements(baseEquipmentCon.connector.MEPSystem))
          {
            long categoryId = Common.Element.ElementBase.CategoryOf64(el);
            if (categoryId == -2001140L || categoryId == -2008013L || categoryId == -2001160L || categoryId == -2008099L)
            {
              bool isChosen = false;
              foreach (CRevElement chosenElement in this.m_elements)
              {
                if (el.Id == chosenElement.ElemID)
                {
                  isChosen = true;
                }
              }
              if (!isChosen)
              {
                GC.KeepAlive(this);
                return false;
              }
            }
          }
        }
        GC.KeepAlive(this);
        return true;
      }

      /// <summary>
      /// Without a temporary system, this returns the shared m_systemData object itself, so edits
      /// by the caller change it. With one, it builds a new CRevSystemData from it.
      /// </summary>
      protected CRevSystemData currentSystemData(Autodesk.Revit.DB.Connector connector, bool createTemporarySystem)
      {
        CRevSystemData returnValue = null;
        ElementId systemTypeId = null;
        if (!createTemporarySystem)
        {
          returnValue = this.m_systemData;
        }
        else
        {
          returnValue = new CRevSystemData(this.m_systemData);
          // With no system on the connector, the new data keeps the values taken from
          // m_systemData.
          if (connector.MEPSystem != null)
          {
            systemTypeId = connector.MEPSystem.GetTypeId();
            Autodesk.Revit.DB.Element element = this.m_document.GetElement(systemTypeId);
            returnValue.systemId = 0L;
            returnValue.systemTypeId = ElemId.GetValue(systemTypeId);
            // No separator is inserted: type name "Supply" and existing name "A" give "Temp
            // SupplyA".
            returnValue.name = "Temp " + element.Name + returnValue.name;
          }
          GC.KeepAlive(this);
        }
        return returnValue;
      }

      /// <summary>
      /// Clears five bookkeeping collections and then calls refresh on every chosen element.
      /// m_askedConnections and the selected system fields are left unchanged.
      /// </summary>
      protected void resetAfterTemporarySystemCreation()
      {
        CRevElement element = null;

        this.m_disconnectedConnections.Clear();
        this.m_disconnectedDuctTerminals.Clear();
        this.m_disconnected3PortConnections.Clear();
        this.m_couplingNeighbourConnections.Clear();
        this.m_originalSystems.Clear();

        foreach (CRevElement item in this.m_elements)
        {
          element = item;
          element.refresh();
        }
        GC.KeepAlive(this);
      }
  }
}
