/*
 * Wraps a Revit electrical Wire so callers can read its end points, connect it to neighbouring
 * elements, find its circuits and trace chains of wires between equipment. End points are taken in
 * plan, with Z set to 0, and the start and end connectors are whichever wire connectors lie
 * nearest those points in XY; the elements found at each end are cached in fields. The static
 * search methods walk logical connectors from a wire or a family instance and sort each element
 * reached into a conduit fitting (unionElemId) or a circuit element (circuitElemId), collecting
 * the ids of the wires passed on the way. The supply-wire checks, the circuit lookup and the
 * copying of circuit parameters all build on these searches. getWiresBetweenElements is a
 * recursive depth-first search that keeps the wires of its current path in a static set shared by
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Electrical;

namespace Welvidor.BelviLix
{
  public partial class CRevWire : ElementBase
  {
    /// <summary>
    /// The base constructor runs first, and then any element that is not a Wire is rejected with
    /// InvalidOperationException, so m_wire is never null once construction succeeds;
    /// isActingAsSupplyWireRoute relies on this and throws for ids that are not wires.
    /// </summary>
    public CRevWire(Element elem) : base(elem)
    {
      m_wire = elem as Wire;
      if (null == m_wire)
      {
        throw new InvalidOperationException("Invalid category");
      }

      // Kept so that circuits can resolve ElementIds to elements without going back through the
      // wire each time.
      m_document = m_wire.Document;

      m_originalRoutingType = CRevWireRoutingType.Undefined;
    }

    /// <summary>
    /// Joins this wire to another wire by pairing every logical connector of each and calling
    /// ConnectTo wherever two origins are closer than 0.0001. Returns true if at least one such
    /// pair reports being connected afterwards; pairs that are farther apart are left untouched.
    /// </summary>
    protected bool connect(Wire wire)
    {
      bool result = false;
      foreach (Connector con1 in this.wire.ConnectorManager.Connectors)
      {
        if (con1.ConnectorType != Autodesk.Revit.DB.ConnectorType.Logical)
          continue;
        foreach (Connector con2 in wire.ConnectorManager.Connectors)
        {
          if (con2.ConnectorType != Autodesk.Revit.DB.ConnectorType.Logical)
              continue;
          // The distance is measured in full 3D between the connector origins, unlike the XY-only
          // distance that nearestConnector uses.
          if (con1.Origin.DistanceTo(con2.Origin) < 0.0001)
          {
            con1.ConnectTo(con2);
            if (con1.IsConnectedTo(con2))
              result = true;
          }
        }
      }

      // Keeps this wrapper reachable until the connector work above has finished.
      GC.KeepAlive(this);

      return result;
    }

    /// <summary>
    /// Connects the wire's start and end to the given elements. A wire neighbour goes through
    /// connect(Wire) and leaves the vertices and caches as they are; any other element is joined
    /// through its electrical connector, after which the matching wire vertex is moved and the
    /// element is cached as that end. Returns true if either end ended up connected.
    /// </summary>
    public bool connect(CRevElement startElement, CRevElement endElement)
    {
	    bool result = false;

      // Both new points are computed before either vertex moves, so each comes from the original
      // geometry. startPoint already has Z flattened, so the moved vertex lands at Z 0: for
      // example, a vertex at (10, 5, 3) becomes (10.0001, 5, 0).
      XYZ newStartPoint = new XYZ(
        startPoint.X + 0.0001,
        startPoint.Y,
        startPoint.Z);
      XYZ newEndPoint = new XYZ(
        endPoint.X + 0.0001,
        endPoint.Y,
        endPoint.Z);

      // The bool conversion of CRevElement decides whether an end is handled at all, so a null or
      // empty element skips that side.
      if ((bool)startElement)
      {
        if (startElement.isWire())
        {
          result |= connect((Wire)startElement.element);
        }
        else if (null != startElement.electricalConnector.connector)
        {
          startConnector.connector.ConnectTo(startElement.electricalConnector.connector);
          result |= startConnector.connector.IsConnectedTo(startElement.electricalConnector.connector);
          // This tests the accumulated result, which at this point can only have come from the
          // start connector's own IsConnectedTo check.
          if (result)
          {
            m_wire.SetVertex(0, newStartPoint);
            m_startElement = startElement;
          }
        }
      }

      if ((bool)endElement)
      {
        if (endElement.isWire())
        {
          result |= connect((Wire)endElement.element);
        }
        else if (null != endElement.electricalConnector.connector)
        {
          endConnector.connector.ConnectTo(endElement.electricalConnector.connector);
          result |= endConnector.connector.IsConnectedTo(endElement.electricalConnector.connector);
          // The end vertex moves only when this end's connector reports a connection, regardless
          // of what happened at the start. The last vertex index is NumberOfVertices - 1.
          if (endConnector.connector.IsConnectedTo(endElement.electricalConnector.connector))
          {
	          m_wire.SetVertex(m_wire.NumberOfVertices - 1, newEndPoint);
	          m_endElement = endElement;
	        }
        }
      }

      return result;
    }

    public CRevOperationResult updateRoute(CRevWireRoute route)
    {
      CRevOperationResult result = null;

      return result;
    }

    #region Properties

    /// <summary>
    /// Returns the cached start element when there is one. Otherwise, if the start connector is
    /// connected, it scans every referencing connector and caches the owner of the last one whose
    /// type is exactly FamilyInstance. Returns null when the connector is unconnected, and the
    /// unchanged cache when no FamilyInstance owner is found.
    /// </summary>
    public CRevElement startElement
    {
      get
      {
        if ((bool)m_startElement)
        {
          GC.KeepAlive(this);
          return m_startElement;
        }

        // startConnector is recomputed on each access from the wire's current first vertex.
        CRevConnector connector = startConnector;
        if (!connector.connector.IsConnected)
        {
          GC.KeepAlive(this);
          return null;
        }

        foreach (Connector member in connector.connector.AllRefs)
        {
          // An exact type comparison, so owners whose type derives from FamilyInstance are not
          // matched, and neither are wires.
          if (member.Owner.GetType() == typeof(FamilyInstance))
          {
            m_startElement = new CRevElement(member.Owner);
          }
        }

        GC.KeepAlive(this);
        return m_startElement;
      }
    }

    /// <summary>
    /// Mirrors startElement for the last vertex, filling m_endElement from the owner of the last
    /// FamilyInstance reference found on the end connector.
    /// </summary>
    public CRevElement endElement
    {
      get
      {
        if ((bool)m_endElement)
        {
          GC.KeepAlive(this);
          return m_endElement;
        }

        CRevConnector connector = endConnector;
        if (!connector.connector.IsConnected)
        {
          GC.KeepAlive(this);
          return null;
        }

        foreach (Connector member in connector.connector.AllRefs)
        {
          if (member.Owner.GetType() == typeof(FamilyInstance))
          {
            m_endElement = new CRevElement(member.Owner);
          }
        }

        GC.KeepAlive(this);
        return m_endElement;
      }
    }

    /// <summary>
    /// Returns the first vertex with Z replaced by 0, so that point comparisons elsewhere are done
    /// in plan.
    /// </summary>
    public XYZ startPoint
	  {
      get
      {
        XYZ point = m_wire.GetVertex(0);
		    XYZ result = new XYZ(point.X, point.Y, 0);

        GC.KeepAlive(this);

        return result;
      }
    }

    public XYZ endPoint
	  {
      get
      {
        XYZ point = m_wire.GetVertex(m_wire.NumberOfVertices - 1);
		    XYZ result = new XYZ(point.X, point.Y, 0);

        GC.KeepAlive(this);

        return result;
      }
    }

    /// <summary>
    /// The connector whose origin, flattened to Z 0, lies closest in XY to the first vertex.
    /// Connectors of every type are considered, not just logical ones.
    /// </summary>
    public CRevConnector startConnector
    {
      get
      {
        return nearestConnector(startPoint);
      }
    }

    public CRevConnector endConnector
    {
      get
      {
        return nearestConnector(endPoint);
      }
    }

    public Wire wire
	  {
      get
      {
        return m_wire;
      }
    }
    
    /// <summary>
    /// Always returns a list, possibly empty. The Revit MEP systems of the wire are used first;
    /// only when there are none does the getter fall back to the supply-wire search and take every
    /// electrical system from the MEP model of the circuit element found there.
    /// </summary>
    public List<ElectricalSystem> circuits
	  {
      get
      {
        List<ElectricalSystem> result = null;
       
        result = new List<ElectricalSystem>();

		    // When this list has entries, the fallback below is skipped entirely, even if none of
		    // the ids resolve to an ElectricalSystem.
		    IList<ElementId> routeList = wire.GetMEPSystems();
		    if (null != routeList && routeList.Count > 0)
		    {
			    foreach (ElementId id in routeList)
			    {
            ElectricalSystem circuit = m_document.GetElement(id) as ElectricalSystem;
            if (null != circuit)
            {
              result.Add(circuit);
            }
          }

          GC.KeepAlive(this);

          return result;
		    }

		    ElementId circuitElemId = null;
		    ElementId unionElemId = null;
		    List<ElementId> wireIds = null;

		    // Uses the non-forced search; the union id and the wire ids it returns are not used
		    // here, only the circuit element.
		    if (getSupplyWires(m_wire, ref unionElemId, ref circuitElemId, ref wireIds))
		    {
			    Element circuitElem = m_document.GetElement(circuitElemId);
			    FamilyInstance instance = circuitElem as FamilyInstance;
			    MEPModel mepModel = null;
			    if (instance != null && instance.MEPModel != null)
			    {
				    mepModel = instance.MEPModel;
			    }
			    // mepModel stays null when the circuit element is not a FamilyInstance or has no
			    // MEP model.
			    IEnumerable<ElectricalSystem> circuitElems = ElectricalUtils.GetAllElectricalSystems(mepModel);
			    if (null != circuitElems)
			    {
				    foreach (ElectricalSystem circuit in circuitElems)
				    {
					    result.Add(circuit);
				    }
			    }
		    }

        GC.KeepAlive(this);

        return result;
      }
    }

    /// <summary>
    /// Lazily reads the shared parameter from the wire while the cached value is null or empty, so
    /// an empty parameter is read again on every access. The setter changes only this cached value
    /// and writes nothing to the wire's parameter.
    /// </summary>
    public string installationCode
    {
      get
      {
        string value = null;
        if (string.IsNullOrEmpty(m_installationCode))
        {
          value = string.Empty;
          if (CElementParameters.tryGetValue<string>(m_wire, CSharedParamId.BelviLix_InstallationCode, ref value))
            m_installationCode = value;
        }

        return m_installationCode;
      }
      set
      {
        m_installationCode = value;
      }
    }

    /// <summary>
    /// Same lazy read-and-cache pattern as installationCode, for the description parameter.
    /// </summary>
    public string installationCodeDescription
    {
      get
      {
        string value = null;
        if (string.IsNullOrEmpty(m_installationCodeDescription))
        {
          value = string.Empty;
          if (CElementParameters.tryGetValue<string>(m_wire, CSharedParamId.BelviLix_InstallationCodeDescription, ref value))
            m_installationCodeDescription = value;
        }

        return m_installationCodeDescription;
      }
      set
      {
        m_installationCodeDescription = value;
      }
    }

    /// <summary>
    /// Same lazy pattern, backed by the routing object status shared parameter.
    /// </summary>
    public string objectStatus
    {
      get
      {
        string value = null;
        if (string.IsNullOrEmpty(m_objectStatus))
        {
          value = string.Empty;
          if (CElementParameters.tryGetValue<string>(m_wire, CSharedParamId.BelviLix_RoutingObjectStatus, ref value))
            m_objectStatus = value;
        }

        return m_objectStatus;
      }
      set
      {
        m_objectStatus = value;
      }
    }

    /// <summary>
    /// Same lazy pattern, backed by the routing object status description parameter.
    /// </summary>
    public string objectStatusDescription
    {
      get
      {
        string value = null;
        if (string.IsNullOrEmpty(m_objectStatusDescription))
        {
          value = string.Empty;
          if (CElementParameters.tryGetValue<string>(m_wire, CSharedParamId.BelviLix_RoutingObjectStatusDescription, ref value))
            m_objectStatusDescription = value;
        }

        return m_objectStatusDescription;
      }
      set
      {
        m_objectStatusDescription = value;
      }
    }

    /// <summary>
    /// Set to Undefined in the constructor and exposed read-only; nothing shown here changes it.
    /// </summary>
    public CRevWireRoutingType originalRoutingType
    {
      get
      {
        return m_originalRoutingType;
      }
    }

    #endregion

    #region Public

    /// <summary>
    /// Linear scan for the connector nearest to point, comparing each origin flattened to Z 0. A
    /// strict comparison keeps the first of any equally near connectors: with distances 3, 1, 1 the
    /// second connector wins.
    /// </summary>
    public CRevConnector nearestConnector(XYZ point)
    {
      Connector result = null;

      double min = 0;
      foreach (Connector con in m_wire.ConnectorManager.Connectors)
      {
        XYZ newpoint = new XYZ(con.Origin.X, con.Origin.Y, 0);
        double newRadius = newpoint.DistanceTo(point);
        if (result == null || min > newRadius)
        {
          result = con;
          min = newRadius;
        }
      }

      GC.KeepAlive(this);

      CRevConnector conn = new CRevConnector(result);

      return conn;
    }

    /// <summary>
    /// Returns vertex index with Z forced to 0, matching startPoint and endPoint; the index is
    /// passed straight to Wire.GetVertex.
    /// </summary>
    public XYZ getVertex(int index)
	  {
      XYZ point = m_wire.GetVertex(index);
		  XYZ result = new XYZ(point.X, point.Y, 0);

		  GC.KeepAlive(this);

		  return result;
	  }

    /// <summary>
    /// Runs the non-forced supply-wire search from this wire and passes back the ids it resolves;
    /// the collected wire ids are discarded.
    /// </summary>
    public bool isSupplyWire(ref ElementId unionElemId, ref ElementId circuitElemId)
    {
		  List<ElementId> wireIds = new List<ElementId>();

		  bool result = getSupplyWires(m_wire, ref unionElemId, ref circuitElemId, ref wireIds);

      GC.KeepAlive(this);

      return result;
	  }

	  /// <summary>
	  /// The forced counterpart of isSupplyWire, delegating to getForcedSupplyWires.
	  /// </summary>
	  public bool isForcedSupplyWire(ref ElementId unionElemId, ref ElementId circuitElemId)
	  {
		  List<ElementId> wireIds = new List<ElementId>();

		  bool result = getForcedSupplyWires(m_wire, ref unionElemId, ref circuitElemId, ref wireIds);

      GC.KeepAlive(this);

      return result;
	  }

	  /// <summary>
	  /// Wraps each id as a CRevWire and returns true if any of them acts as a supply wire. The
	  /// loop visits every id even after a match, and an id that is not a wire makes the CRevWire
	  /// constructor throw.
	  /// </summary>
	  public static bool isActingAsSupplyWireRoute(Document document, List<ElementId> wireIds)
	  {
		  bool result = false;

		  CRevElement element = null;
		  CRevWire wire = null;
		  foreach (ElementId wireId in wireIds)
		  {
			  element = new CRevElement(document, wireId);
			  wire = new CRevWire(element.element);
        if (wire.isActingAsSupplyWire())
        {
          result = true;
        }
      }

      return result;
    }

    /// <summary>
    /// Finds the route wires with the forced or the non-forced search, then copies circuit number,
    /// name, description and switchboard name from each circuit onto every route wire. Returns
    /// false only when the search fails; if circuits is empty, it returns true without writing
    /// anything.
    /// </summary>
    public bool setCircuitParamsToSupplyWire(bool isForcedSupplyWire)
    {
      ElementId unionElemId = null;
      ElementId circuitElemId = null;
      List<ElementId> wireIds = null;

      bool found = false;
      if (isForcedSupplyWire)
      {
        found = getForcedSupplyWires(ApiElement, ref unionElemId, ref circuitElemId, ref wireIds);
      }
      else
      {
        found = getSupplyWires(ApiElement, ref unionElemId, ref circuitElemId, ref wireIds);
      }

      if (!found)
        return false;

      // The circuits getter repeats its own non-forced search, independent of the flag above. With
      // several circuits, a later circuit's values overwrite an earlier one's on the same wire.
      foreach (ElectricalSystem circuit in circuits)
      {
        foreach (ElementId wireId in wireIds)
        {
          Element wireElem = ApiElement.Document.GetElement(wireId);
          if (null != wireElem)
          {
            // value is reused, so each parameter is written only when its own read succeeds; a
            // failed read leaves that parameter on the wire unchanged.
            string value = "";
            if (CElementParameters.tryGetValue<string>(circuit, CSharedParamId.BelviLix_CircuitNumber, ref value))
              CElementParameters.setValue<string>(wireElem, CSharedParamId.BelviLix_CircuitNumber, value);
            if (CElementParameters.tryGetValue<string>(circuit, CSharedParamId.BelviLix_CircuitName, ref value))
              CElementParameters.setValue<string>(wireElem, CSharedParamId.BelviLix_CircuitName, value);
            if (CElementParameters.tryGetValue<string>(circuit, CSharedParamId.BelviLix_CircuitDescription, ref value))
              CElementParameters.setValue<string>(wireElem, CSharedParamId.BelviLix_CircuitDescription, value);
            if (CElementParameters.tryGetValue<string>(circuit, CSharedParamId.BelviLix_SwitchboardName, ref value))
              CElementParameters.setValue<string>(wireElem, CSharedParamId.BelviLix_SwitchboardName, value);
          }
        }
      }

      GC.KeepAlive(this);

      return true;
    }

    /// <summary>
    /// Writes both lengths as millimetre-valued parameters. The non-short-circuit | makes sure both
    /// writes are attempted, and the result is true if either of them succeeded.
    /// </summary>
    public bool updateLength(double wireOrthogonalLength, double wireCableLength)
	  {
		  bool result = false;
		  result = result | CElementParameters.setValue(m_wire, CSharedParamId.BelviLix_WireOrthogonalLength, wireOrthogonalLength, UnitTypeId.Millimeters);
      result = result | CElementParameters.setValue(m_wire, CSharedParamId.BelviLix_WireCableLength, wireCableLength, UnitTypeId.Millimeters);

      GC.KeepAlive(this);

      return result;
    }

	  /// <summary>
	  /// Decides whether startElement belongs to a supply route between a circuit element and a
	  /// conduit fitting (unionElemId). wireIds is reused or created and is always cleared first,
	  /// and both ids are reset. Inputs that are neither a wire nor exactly a FamilyInstance return
	  /// false.
	  /// </summary>
	  public static bool getSupplyWires(Element startElement, ref ElementId unionElemId, ref ElementId circuitElemId, ref List<ElementId> wireIds)
    {
		  if (null == startElement)
			  throw new ArgumentNullException("startElement");

		  // Conduit fittings are rejected outright, because they are what the search looks for as
		  // its end point.
		  if (ElemId.GetCategoryValue(startElement.Category.Id) == BuiltInCategory.OST_ConduitFitting)
			  throw new InvalidOperationException("Category not supported: " + startElement.Category.Name);

		  if (null == wireIds)
		  {
			  wireIds = new List<ElementId>();
		  }
		  else
		  {
			  wireIds.Clear();
		  }

		  unionElemId = null;
		  circuitElemId = null;

		  // Wire start: follow each logical connector to its nearest non-wire neighbour. A fitting
		  // becomes the union, the first other neighbour becomes the circuit, and a second
		  // non-fitting neighbour fails the search. For example, routes ending at a fitting and at
		  // a panel set both ids and return true.
		  if (ElemId.GetCategoryValue(startElement.Category.Id) == BuiltInCategory.OST_Wire)
		  {
			  Wire wire = startElement as Wire;
			  foreach (Connector connector in wire.ConnectorManager.Connectors)
			  {
				  if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
				  {
					  Element elem = null;
					  List<ElementId> tmpWireIds = new List<ElementId>();
					  findRouteToNeighbourElement(wire, connector, ref elem, ref tmpWireIds);
					  if (null != elem)
					  {
						  if (ElemId.GetCategoryValue(elem.Category.Id) == BuiltInCategory.OST_ConduitFitting)
						  {
							  unionElemId = elem.Id;
						  }
						  else if (circuitElemId != null)
						  {
							  return false;
						  }
						  else
						  {
							  circuitElemId = elem.Id;
						  }
					  }

					  // Wires collected on the different connector routes are merged without
					  // duplicates.
					  foreach (ElementId wireId in tmpWireIds)
					  {
						  if (!wireIds.Contains(wireId))
						  {
							  wireIds.Add(wireId);
						  }
					  }
				  }
			  }

        // A route with no circuit element at either end is never a supply wire.
        if (null == circuitElemId)
          return false;

			  // When no fitting was reached directly, the union is looked up from the id stored on
			  // the circuit element through getUnionId.
			  if (null == unionElemId)
			  {
				  string unionId = CRevCablePacket.getUnionId(startElement.Document.GetElement(circuitElemId));
				  if (!string.IsNullOrEmpty(unionId))
				  {
					  unionElemId = startElement.Document.GetElementId(unionId);
				  }
			  }

			  if (unionElemId != null && unionElemId != ElementId.InvalidElementId)
			  {
            return true;
			  }
		  }
		  else if (startElement.GetType() == typeof(FamilyInstance))
		  {
			  // FamilyInstance start: the instance itself is the circuit, and it needs a
			  // resolvable union id of its own before any wire is followed.
			  string unionId = CRevCablePacket.getUnionId(startElement);
			  if (!string.IsNullOrEmpty(unionId))
			  {
				  unionElemId = startElement.Document.GetElementId(unionId);
			  }

			  if (null == unionElemId || unionElemId == ElementId.InvalidElementId)
			  {
				  return false;
			  }

			  circuitElemId = startElement.Id;
			  FamilyInstance instance = (FamilyInstance)startElement;
			  foreach (Connector connector in instance.MEPModel.ConnectorManager.Connectors)
			  {
				  if (connector.Domain == Autodesk.Revit.DB.Domain.DomainElectrical && connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
				  {
					  foreach (Connector member in connector.AllRefs)
					  {
						  Wire wire = member.Owner as Wire;
						  if (null == wire)
						  {
							  continue;
						  }

						  Element elem = null;
						  // Cleared before every attempt, so on success wireIds holds only the
						  // route that matched.
						  wireIds.Clear();
						  NeighbourSearchResult ret = findRouteToNeighbourElement(instance, wire, ref elem, ref wireIds, null);
						  // A route succeeds when it reaches the union element itself, or when it
						  // reaches no element at all and the search did not end in a wire loop.
						  if (null != elem)
						  {
							  if (elem.Id.Equals(unionElemId))
							  {
								  return true;
							  }
						  }
						  else if (ret != NeighbourSearchResult.WireLoop)
						  {
                return true;
              }
					  }
				  }
			  }
		  }

		  return false;
	  }

	  /// <summary>
	  /// Same search as getSupplyWires, extended in two ways. When the union comes from the
	  /// circuit's stored id, or when no union exists but the route wires act as supply wires,
	  /// openEcnctor receives a logical connector with exactly one reference. A FamilyInstance
	  /// start always returns false here.
	  /// </summary>
	  public static bool getAllTypeSupplyWires(Element startElement, ref ElementId unionElemId, ref ElementId circuitElemId, ref List<ElementId> wireIds, ref Connector openEcnctor)
    { 
		  // Reset first so a failed search never leaves a stale connector; it also stays null when
		  // the union was reached directly as a fitting.
		  openEcnctor = null;

		  if (null == startElement)
			  throw new ArgumentNullException("startElement");
		  if (ElemId.GetCategoryValue(startElement.Category.Id) == BuiltInCategory.OST_ConduitFitting)
			  throw new InvalidOperationException("Category not supported: " + startElement.Category.Name);
		  if (null == wireIds)
		  {
			  wireIds = new List<ElementId>();
		  }
		  else
		  {
			  wireIds.Clear();
		  }

		  unionElemId = null;
		  circuitElemId = null;

		  if (ElemId.GetCategoryValue(startElement.Category.Id) == BuiltInCategory.OST_Wire)
		  {
			  Wire wire = startElement as Wire;
			  foreach (Connector connector in wire.ConnectorManager.Connectors)
			  {
				  if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
				  {
					  Element elem = null;
					  List<ElementId> tmpWireIds = new List<ElementId>();
					  findRouteToNeighbourElement(wire, connector, ref elem, ref tmpWireIds);
					  if (null != elem)
					  {
						  if (ElemId.GetCategoryValue(elem.Category.Id) == BuiltInCategory.OST_ConduitFitting)
						  {
							  unionElemId = elem.Id;
						  }
						  else if (circuitElemId != null)
						  {
							  return false;
						  }
						  else
						  {
							  circuitElemId = elem.Id;
						  }
					  }

					  foreach (ElementId wireId in tmpWireIds)
					  {
						  if (!wireIds.Contains(wireId))
						  {
							  wireIds.Add(wireId);
						  }
					  }
				  }
			  }

        if (null == circuitElemId)
          return false;

			  if (null == unionElemId)
			  {
				  string unionId = CRevCablePacket.getUnionId(startElement.Document.GetElement(circuitElemId));
				  if (!string.IsNullOrEmpty(unionId))
				  {
					  unionElemId = startElement.Document.GetElementId(unionId);
					  if (unionElemId != null && unionElemId != ElementId.InvalidElementId)
					  {
						  Wire fakeCostWire = null;
						  // The break leaves only the connector loop, and wires are scanned from
						  // the last index down, so the final value comes from the lowest-indexed
						  // wire that has a single-reference logical connector.
						  for (int index = wireIds.Count - 1; index >= 0; --index)
						  {
							  fakeCostWire = startElement.Document.GetElement(wireIds[index]) as Wire;
							  if (null != fakeCostWire)
							  {
								  foreach (Connector connector in fakeCostWire.ConnectorManager.Connectors)
								  {
									  if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical && connector.AllRefs.Size == 1)
									  {
										  openEcnctor = connector;
										  break;
									  }
								  }
							  }
						  }
					  }
				  }
			  }

			  // Any resolvable union makes this a supply route, whether or not an open connector
			  // was found.
			  if (unionElemId != null && unionElemId != ElementId.InvalidElementId)
			  {
            return true;
			  }

			  // With no union, the route still counts if any of its wires acts as a supply wire;
			  // the open connector is then picked the same way as above.
			  bool isWireSupply = isActingAsSupplyWireRoute(startElement.Document, wireIds);
			  if (isWireSupply)
			  {
				  Wire routeWire = null;
				  for (int index = wireIds.Count - 1; index >= 0; --index)
				  {
					  routeWire = startElement.Document.GetElement(wireIds[index]) as Wire;
					  if (null != routeWire)
					  {
						  foreach (Connector connector in routeWire.ConnectorManager.Connectors)
						  {
							  if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical && connector.AllRefs.Size == 1)
							  {
								  openEcnctor = connector;
								  break;
							  }
						  }
					  }
				  }

          return true;
				}
		  }

		  return false;
	  }

	  /// <summary>
	  /// The inverse of getSupplyWires: it succeeds only when no union can be resolved but the
	  /// route wires act as supply wires. A resolvable union always makes it return false.
	  /// </summary>
	  public static bool getForcedSupplyWires(Element startElement, ref ElementId unionElemId, ref ElementId circuitElemId, ref List<ElementId> wireIds)
	  {
		  if (null == startElement)
			  throw new ArgumentNullException("startElement");
		  if (ElemId.GetCategoryValue(startElement.Category.Id) == BuiltInCategory.OST_ConduitFitting)
			  throw new InvalidOperationException("Category not supported: " + startElement.Category.Name);
		  if (null == wireIds)
		  {
			  wireIds = new List<ElementId>();
		  }
		  else
		  {
			  wireIds.Clear();
		  }

		  unionElemId = null;
		  circuitElemId = null;

		  if (ElemId.GetCategoryValue(startElement.Category.Id) == BuiltInCategory.OST_Wire)
		  {
			  Wire wire = startElement as Wire;
			  foreach (Connector connector in wire.ConnectorManager.Connectors)
			  {
				  if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
				  {
					  Element elem = null;
					  List<ElementId> tmpWireIds = new List<ElementId>();
					  findRouteToNeighbourElement(wire, connector, ref elem, ref tmpWireIds);
					  if (null != elem)
					  {
						  if (ElemId.GetCategoryValue(elem.Category.Id) == BuiltInCategory.OST_ConduitFitting)
						  {
							  unionElemId = elem.Id;
						  }
						  else if (circuitElemId != null)
						  {
							  return false;
						  }
						  else
						  {
							  circuitElemId = elem.Id;
						  }
					  }

					  foreach (ElementId wireId in tmpWireIds)
					  {
						  if (!wireIds.Contains(wireId))
						  {
							  wireIds.Add(wireId);
						  }
					  }
				  }
			  }

        if (null == circuitElemId)
          return false;

			  if (null == unionElemId)
			  {
				  string unionId = CRevCablePacket.getUnionId(startElement.Document.GetElement(circuitElemId));
				  if (!string.IsNullOrEmpty(unionId))
				  {
					  unionElemId = startElement.Document.GetElementId(unionId);
				  }
			  }

			  // Unlike getSupplyWires, finding a union here means the route is not a forced supply
			  // route.
			  if (unionElemId != null && unionElemId != ElementId.InvalidElementId)
			  {
            return false;
			  }

			  bool isWireSupply = isActingAsSupplyWireRoute(startElement.Document, wireIds);
			  if (isWireSupply)
			  {
          return true;
			  }
		  }
		  else if (startElement.GetType() == typeof(FamilyInstance))
		  {
			  string unionId = CRevCablePacket.getUnionId(startElement);
			  if (!string.IsNullOrEmpty(unionId))
			  {
				  unionElemId = startElement.Document.GetElementId(unionId);
			  }

			  // A FamilyInstance start fails as soon as it has a resolvable union id of its own.
			  if (null != unionElemId && unionElemId != ElementId.InvalidElementId)
			  {
				  return false;
			  }

			  circuitElemId = startElement.Id;
			  FamilyInstance instance = (FamilyInstance)startElement;
			  foreach (Connector connector in instance.MEPModel.ConnectorManager.Connectors)
			  {
				  if (connector.Domain == Autodesk.Revit.DB.Domain.DomainElectrical && connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
				  {
					  foreach (Connector member in connector.AllRefs)
					  {
						  Wire wire = member.Owner as Wire;
						  if (null == wire)
						  {
							  continue;
						  }

						  Element elem = null;
						  // Each wire leaving the instance is searched from scratch; routes that
						  // reach an element are ignored, and only open-ended, non-looping routes
						  // are tested for supply behaviour.
						  wireIds.Clear();
						  NeighbourSearchResult ret = findRouteToNeighbourElement(instance, wire, ref elem, ref wireIds, null);
						  if (null != elem)
						  {
						  }
						  else if (ret != NeighbourSearchResult.WireLoop)
						  {
							  bool isWireSupply = isActingAsSupplyWireRoute(startElement.Document, wireIds);
							  if (isWireSupply)
							  {
                return true;
							  }
						  }
						  wireIds.Clear();
					  }
				  }
			  }
		  }

		  return false;
	  }

    /// <summary>
    /// Follows each logical connector of this wire to its neighbour, filling neighbourElements and
    /// neighbourConnectors in matching order and merging the route wire ids without duplicates.
    /// Returns false as soon as a neighbour is a conduit fitting, leaving the lists partly filled.
    /// </summary>
    public bool getRouteWires(ref List<Element> neighbourElements, ref List<Connector> neighbourConnectors, ref List<ElementId> wireIds)
    {
      Element elem = null;

      if (null == neighbourElements)
      {
			  neighbourElements = new List<Element>();
      } else {
			  neighbourElements.Clear();
		  }

      if (null == neighbourConnectors)
      {
			  neighbourConnectors = new List<Connector>();
      } else {
			  neighbourConnectors.Clear();
		  }

      if (null == wireIds)
      {
			  wireIds = new List<ElementId>();
      } else {
			  wireIds.Clear();
		  }

      foreach (Connector connector in m_wire.ConnectorManager.Connectors)
      {
        if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
        {
          elem = null;
          Connector neighbourConnector = null;
            List<ElementId> tmpWireIds = new List<ElementId>();

          findRouteToNeighbourElement(m_wire, connector, ref elem, ref neighbourConnector, ref tmpWireIds);
          if (null != elem)
          {
            if (ElemId.GetCategoryValue(elem.Category.Id) == BuiltInCategory.OST_ConduitFitting)
            {
              GC.KeepAlive(this);
              return false;
            }
            else
            {
              neighbourElements.Add(elem);
              neighbourConnectors.Add(neighbourConnector);
            }
          }

          foreach (ElementId wireId in tmpWireIds)
          {
            if (!wireIds.Contains(wireId))
            {
              wireIds.Add(wireId);
            }
          }
        }
      }

      GC.KeepAlive(this);

      return true;
    }

    /// <summary>
    /// Recursive depth-first search from elem1 to elem2 through wires. It returns true if elem2 is
    /// reachable and appends each wire on a successful path to wires, nearest to elem2 first.
    /// numberOfWireRoutes is incremented when elem2 is reached and it is also finalToElement.
    /// </summary>
    public static bool getWiresBetweenElements(Element elem1, Element elem2, Element previousElem, ref List<Element> wires, ref int numberOfWireRoutes, Element finalToElement)
	  {
		  // With no previous element, 0 is compared against neighbour ids instead, so nothing is
		  // excluded on the first step.
		  long prevElemId = 0;
		  if (previousElem != null)
		  {
			  prevElemId = ElemId.GetValue(previousElem.Id);
		  }

		  // Neighbours are the owners of connectors referenced by elem1's logical connectors (only
		  // electrical ones for a family instance), leaving out elem1 itself and the element just
		  // came from. Other element kinds have no neighbours and return false.
		  List<Element> neighbours = new List<Element>();
		  FamilyInstance instance = null;

		  instance = elem1 as FamilyInstance;
		  if (null != instance)
		  {
			  foreach (Connector connector in instance.MEPModel.ConnectorManager.Connectors)
			  {
				  if (connector.Domain == Autodesk.Revit.DB.Domain.DomainElectrical && connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
				  {
					  foreach (Connector member in connector.AllRefs)
					  {
						  if (ElemId.GetValue(member.Owner.Id) != prevElemId && member.Owner.Id != elem1.Id)
						  {
							  neighbours.Add(member.Owner);
						  }
					  }
				  }
			  }
		  }
		  else
		  {
			  if (ElemId.GetCategoryValue(elem1.Category.Id) == BuiltInCategory.OST_Wire)
			  {
				  Wire wire = elem1 as Wire;
				  foreach (Connector connector in wire.ConnectorManager.Connectors)
				  {
					  if (connector.ConnectorType == Autodesk.Revit.DB.ConnectorType.Logical)
					  {
						  foreach (Connector member in connector.AllRefs)
						  {
							  if (ElemId.GetValue(member.Owner.Id) != prevElemId && member.Owner.Id != elem1.Id)
							  {
								  neighbours.Add(member.Owner);
							  }
						  }
					  }
				  }
			  }
		  }

		  bool wiresFound = false;
		  foreach (Element elem in neighbours)
		  {
			  // Reaching elem2 returns immediately, so neighbours later in the list are not
			  // explored. Wires already appended by earlier neighbours stay in the list.
			  if (elem.Id == elem2.Id)
			  {
          if (null != finalToElement)
          {
            if (elem.Id == finalToElement.Id)
            {
              numberOfWireRoutes++;
            }
          }

          return true;
        }

        // Only wires are walked through; any other non-target equipment ends that branch.
        if (ElemId.GetCategoryValue(elem.Category.Id) != BuiltInCategory.OST_Wire)
          continue;

        // Skipping wires already on the current path stops cycles from recursing forever. Because
        // the wire is removed again in the finally block, a different branch can still pass
        // through it.
        if (s_wiresOnPath.Contains(elem.Id))
          continue;

        s_wiresOnPath.Add(elem.Id);
        bool found;
        try
        {
          found = getWiresBetweenElements(elem, elem2, elem1, ref wires, ref numberOfWireRoutes, finalToElement);
        }
        finally
        {
          s_wiresOnPath.Remove(elem.Id);
        }

			  if (found)
			  {
				  // Appended after the recursion returns, so deeper wires, those nearer elem2,
				  // come first in the list.
				  wires.Add(elem);
				  wiresFound = true;
			  }
		  }

		  return wiresFound;
	  }

	  /// <summary>
	  /// Convenience overload that discards the neighbour connector found by the full search.
	  /// </summary>
	  public static NeighbourSearchResult findRouteToNeighbourElement(Wire wire, Connector direction, ref Element neighbourElement, ref List<ElementId> wireIds)
	  {
		  Connector neighbourConnector = null;

		  NeighbourSearchResult result = findRouteToNeighbourElement(wire, direction, ref neighbourElement, ref neighbourConnector, ref wireIds);
		  return result;
	  }

    protected Wire m_wire;

    protected string m_installationCode;
    protected string m_installationCodeDescription;
    protected string m_objectStatus;
    protected string m_objectStatusDescription;

    protected Document m_document;

    /// <summary>
    /// Caches for the end elements, filled either by connect or by the startElement and endElement
    /// getters.
    /// </summary>
    protected CRevElement m_startElement;
    protected CRevElement m_endElement;

    protected CRevWireRoutingType m_originalRoutingType;

    // Wires on the current search path of getWiresBetweenElements.
    private static readonly HashSet<ElementId> s_wiresOnPath = new HashSet<ElementId>();

    #endregion
  }
}
