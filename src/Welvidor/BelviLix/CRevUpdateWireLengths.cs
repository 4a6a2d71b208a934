using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
  using Autodesk.Revit.DB ;
  using Autodesk.Revit.DB.Electrical ;
  using RevitCommonUtils;
  
  using RevitTransaction = Autodesk.Revit.DB.Transaction;

  
  /// <summary>
  /// Collects selected wires and splits them by cable packet connection, forced supply cable and
  /// supply type, then writes lengths back through CRevWire.updateLength. Dispose has no resources
  /// to release yet.
  /// </summary>
  public class CRevUpdateWireLengths : IDisposable
  {
    Autodesk.Revit.UI.UIDocument m_uiDocument=null;
    Document m_document=null;
    CRevOperationResult m_operationResult=new CRevOperationResult() ;
    // the list of the selected/preselected wires
    private List<Element> m_wireElementList =new  List<Element>();
    // The list for the wires with 'cable packet connection'   
    private List<long> m_wireIdsWithCablePacketConnection=new List <long>(); 
    private List<long> m_circuitIdsWithCablePacketConnection=new List <long>(); 
    // The list for the wires without 'cable packet connection'
    private List<long> m_wireIdsWithoutCablePacketConnection=new List <long>(); 
    private List<long> m_circuitIdsWithoutCablePacketConnection=new List <long>(); 
	// The list for the supply wires with 'Forced supply cable' = false/empty which was checked before checking new supply cables
    private List<long> m_wireIdsForForcedSupplyCableToBeCleared=new List <long>(); 
    private List<long> m_circuitIdsForForcedSupplyCableToBeCleared=new List <long>(); 
    // The list for the wires with 'forced supply cable' = true
    private List<long> m_wireIdsWithForcedSupplyCable=new List <long>(); 
    //// The list for the wires with multiple forced supply cable in a circit 
    private List<long> m_wireIdsWithMultipleForcedSupplyWiresinCircuits =new List <long>(); 
    // The list for the circuits with multiple forced supply cable 
    private List<long> m_circuitIdsWithMultipleForcedSupplyWires=new List <long>();
    // the list for the wires manually forced to supply wire and cable route not accepted
	// manually forced to Supply wire means, the wire type is changed to supply wire">
	// route not accepted means, route doesnt get inherite from connected elements (supply device) to supply wire 
	// but the default route is there which comes from 'add route' option in tool
    private List<long> m_wireIdsManuallyForcedToSupplyWireAndWireRouteUnaccepted=new List <long>();
    private List<long> m_circuitIdsWiresManuallyForcedToSupplyWireAndWireRouteUnaccepted=new List <long>();
    //the list for the wires with non supply cable
    private List<long> m_wireIdsWithNonSupplyCable=new List <long>();

    private void releaseManagedResources()
    {
    }

    // This function gets the drawn length of the wire 
    // this drawn length is taken as additional length when it is more than the direction length
    // It is assumed that every wire has wire route drawn with linear/child elements
    //

    public virtual CRevOperationResult operationResult
    {
      get { return m_operationResult; }
    }
    
    /// <summary>
    /// Sums plan (X,Y) distances only; Z is ignored. The result is in Revit internal units, and
    /// callers convert it to millimetres. numberofVertices must be at least 1 and match the wire's
    /// vertex count.
    /// </summary>
    public static double  getDrawn2dWireLength(CRevWire wireElem, Document doc,int numberofVertices)
    {
      XYZ pt2,pt1 = null;
      double length = 0;
      pt1=null;
      pt2=null;
      List< Curve> listCurves = null;
      Curve wireCurve= null;
      CRevConnector lastconnector = null;
  
      // Start point    
      CRevConnector startconnector= wireElem.startConnector;
      pt1 = null;
      int startIndex = 0;
      if (startconnector != null)
      {
        pt1 = startconnector.connector.Origin;
			}
      else
      {
        // if there is no start connector then use the first vertex as start point
        pt1 = wireElem.getVertex(0);
        // With no start connector, vertex 0 is already pt1, so the walk starts at vertex 1 to
        // avoid adding a zero-length first step.
        startIndex = 1;
      }  
      // distance calculation
      pt2 = null;
      if (wireElem.wire.WiringType == Autodesk.Revit.DB.Electrical.WiringType.Arc)
      {
        // Get the visible wire route in mep/view for the case of Wiring type as Arc, hence 
        // revit doesn't support Arc connectors 
        listCurves = new List<Autodesk.Revit.DB.Curve>() ;
        // If no visible route is found, the Arc branch returns 0 and does not fall back to the
        // vertices.
        if (CRevWireRoute.getVisibleRoute(wireElem, ref listCurves))
        {
          for (int index = 0; index < listCurves.Count; index++)
          {
            wireCurve = listCurves[index];
            length += wireCurve.ApproximateLength;
          }
          // Adds the gap from the start point to the first route vertex, since the route curves
          // begin at the vertices and not at the connector.
          pt2 = wireElem.getVertex(0);
          length += Math.Sqrt(Math.Pow((pt1.X - pt2.X), 2) + Math.Pow((pt1.Y - pt2.Y), 2) );
          
          // The last vertex is taken as the end of the route curves, and the gap from it to the
          // end connector is added.
          pt1 = wireElem.getVertex(numberofVertices-1);
          lastconnector = wireElem.endConnector;
          if (lastconnector != null)
          {
            pt2 = lastconnector.connector.Origin;
            length += Math.Sqrt(Math.Pow((pt1.X - pt2.X), 2) + Math.Pow((pt1.Y - pt2.Y), 2) );
          }
        }
      }
      else
      {
        //For Spline, Chamfer & None Wiring types
        // Revit supports Connectors here, hence only need to get the drawn points  
        for (int vertexIndex = startIndex; vertexIndex < numberofVertices; vertexIndex++)
        {
          pt2 = wireElem.getVertex(vertexIndex);
          // Each step adds its plan length. For example, (0,0) to (3,4) adds 5.
          length += Math.Sqrt(Math.Pow((pt1.X - pt2.X), 2) + Math.Pow((pt1.Y - pt2.Y), 2));
          pt1 = pt2;
        }
        // End point  
        lastconnector = wireElem.endConnector;
        if (lastconnector != null)
        {
          pt2 = lastconnector.connector.Origin;
          length += Math.Sqrt(Math.Pow((pt1.X - pt2.X), 2) + Math.Pow((pt1.Y - pt2.Y), 2) );
        }
      }
      return length;
    }
   
    // Direction Lengths override the drawn lengths EXCEPT when they have been drawn with wire route
    //
    private bool updateLengthfInNonSupplyWireWithWireRouteClosedEnds(CRevWire wireElem, double wireAdditionalLength, List< Connector> neighbourConnectors ,List<ElementId> wireIds, bool isIncludeDrawnWireLength)
    { 
      XYZ pt2,pt1 = null;
      double drawnLength=0;
      double driectionLength=0;
       Connector conn1,conn2 =null;
      // taking only two neighbouring connectors but not connectors of the spliteed wires
      conn1 = neighbourConnectors[0];
      conn2 = neighbourConnectors[1];
      pt1=null;
      pt2=null;
      pt1 = conn1.Origin;
      pt2 = conn2.Origin;
      double fullDriectionLength=0;
      // Direction length is the Manhattan distance in millimetres. For example, a gap of 1 ft in X
      // and 2 ft in Z gives (1+2)*304.8 = 914.4 mm.
      fullDriectionLength= UnitUtils.ConvertFromInternalUnits(Math.Abs(pt1.X -pt2.X) + Math.Abs(pt1.Y-pt2.Y) + Math.Abs(pt1.Z-pt2.Z), UnitTypeId.Millimeters);              
      // Split evenly over the pieces of a split wire. For example, 914.4 mm over 3 ids gives 304.8
      // mm each.
      driectionLength=fullDriectionLength/ wireIds.Count;
       
      // to don't include the drawn length then no need to execute the below code
      if (isIncludeDrawnWireLength)
      {
        int numberofVertices= wireElem.wire.NumberOfVertices;
        if (numberofVertices >= 2)
        {
          // Direction length with in 2D
          double dimensionalDriectionLength =0;
          // The plan-only direction length is compared with the plan-only drawn length, so both
          // leave out Z.
          dimensionalDriectionLength= UnitUtils.ConvertFromInternalUnits(Math.Abs(pt1.X -pt2.X) + Math.Abs(pt1.Y-pt2.Y) , UnitTypeId.Millimeters);              
          double perWiredimensionalDriectionLength=0;
          perWiredimensionalDriectionLength =dimensionalDriectionLength/ wireIds.Count;
  
          // Drawn length which includes the offset to the connector        
          double dimensionalDrawnLength=0;
          dimensionalDrawnLength= getDrawn2dWireLength(wireElem, m_document,numberofVertices);
          double perWireDimensionalDrawnLength =0;
          perWireDimensionalDrawnLength= UnitUtils.ConvertFromInternalUnits(dimensionalDrawnLength, UnitTypeId.Millimeters);              ;
          double lengthDifference=0;
          // The drawn length is not divided by wireIds.Count, but the direction length is.
          lengthDifference= perWireDimensionalDrawnLength- perWiredimensionalDriectionLength;
          //if Drawn length is greater than direction length then use it 
          if(lengthDifference>0.0)
          {
            // Only the excess of drawn over direction length is added, so a short drawn route
            // never shrinks the direction length.
            driectionLength=driectionLength+lengthDifference;
          }
        }
      }
       //get the direction length corresponding to the num of spliteed elements
      drawnLength=driectionLength+wireAdditionalLength;
      bool blnResultStatus =wireElem.updateLength(driectionLength, drawnLength);
      GC.KeepAlive(this);
      return (blnResultStatus);    
    }
    
    /// <summary>
    /// With fewer than 2 vertices the drawn length stays 0, and only the additional length is
    /// stored.
    /// </summary>
    private bool updateLengthfInNonSupplyWireWithWireRoutOpenEnds(CRevWire wireElem, double wireAdditionalLength)
    { 
      double drawnLength=0;
      double drawnlengthFromVertex=0;
      int numberofVertices=0;
      numberofVertices= wireElem.wire.NumberOfVertices;
      if (numberofVertices >= 2)
      {
        // Drawn length which includes the offset to the connector
        double dimensionalDrawnLength =0;
        dimensionalDrawnLength= getDrawn2dWireLength(wireElem, m_document,numberofVertices);
        drawnlengthFromVertex=0;
        drawnlengthFromVertex= UnitUtils.ConvertFromInternalUnits(dimensionalDrawnLength, UnitTypeId.Millimeters);              ;
      }
      drawnLength=drawnlengthFromVertex+wireAdditionalLength;
      bool resultStatus=wireElem.updateLength(drawnlengthFromVertex, drawnLength);
      GC.KeepAlive(this);
      return resultStatus;
    }
      
    /// <summary>
    /// The incoming wireAdditionalLength is discarded and rebuilt from the circuits'
    /// SupplyAdditionalLength values. Each circuit's values are divided by wireIds.Count, which
    /// must be non-zero, and summed. For example, two circuits with Length 1000 and 2000 and 2 ids
    /// give a downDist of 500 + 1000 = 1500 mm.
    /// </summary>
    private bool updateLengthfInSupplyWire(CRevWire wireElem, double wireAdditionalLength,List<Autodesk.Revit.DB.ElementId> wireIds, List<ElectricalSystem> circuits )
    {
      double upDist,downDist=0;
      double supplyGroundDistLength =0;
      bool blnResultStatus=false;
      string circuitNumber = null;
      double supplyGroundDistLengthMm, supplyAdditionalLengthMm;

      supplyGroundDistLength=0;
      downDist=0;
      wireAdditionalLength=0;
      foreach(ElectricalSystem circuitElem in circuits)
      {
        circuitNumber=circuitElem.CircuitNumber;
        // These are reset per circuit so that a failed tryGetValue adds 0 rather than the previous
        // circuit's value.
        upDist=0;
        supplyGroundDistLengthMm=0;
        supplyAdditionalLengthMm=0;
        // Parameters(Values unit should be mm)
        CElementParameters.tryGetValue(circuitElem, CSharedParamId.Length, ref upDist, UnitTypeId.Millimeters) ; //2246al
        CElementParameters.tryGetValue(circuitElem, CSharedParamId.SupplyGroundDistance, ref supplyGroundDistLengthMm, UnitTypeId.Millimeters) ;
        CElementParameters.tryGetValue(circuitElem, CSharedParamId.SupplyAdditionalLength, ref supplyAdditionalLengthMm, UnitTypeId.Millimeters) ;
        supplyGroundDistLength +=supplyGroundDistLengthMm/wireIds.Count;  
        wireAdditionalLength+=supplyAdditionalLengthMm/wireIds.Count;
        downDist+=upDist/wireIds.Count;
      }
       //get the direction length corresponding to the num of spliteed elements
      blnResultStatus =wireElem.updateLength(supplyGroundDistLength, downDist, wireAdditionalLength );
      GC.KeepAlive(this);
      return (blnResultStatus);    
    }

    
    #region  IDisposable implementation

    /// <summary>
    /// Dispose method. Called when the object is disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing) 
    {
      if (disposing)
      {
        releaseManagedResources();
      }
    }

    /// <summary>
    /// Dispose method. May be called explicitely
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize( this ) ;
      GC.KeepAlive(this );
    }

    #endregion IDisposable implementation

  }
}
