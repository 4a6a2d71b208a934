/*
 * Holds the settings for routing an electrical wire, mostly as plain properties over fields. The
 * constructor sets defaults. init binds the options to a document by taking its active view and
 * its wire types. Clone copies the routing settings into a new instance. offset_mm is the one
 * property whose getter does not simply return its field: it reports a value signed by the offset
 * side.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor.RevitAPI;

namespace Welvidor.BelviLix
{
   public class CRevWireRouteOptions:ICloneable
   {
      ElementId m_viewId;

      ElementId m_wireTypeId;
      CRevWiringType m_wiringType;
      CRevWireRoutingType m_routingType;
      CRevWireBasePoint m_startBasePoint;
      CRevWireBasePoint m_endBasePoint;
      double m_offset_mm;
      double m_angle;
      double m_cornerRadius_mm;
      double m_packetDistance_mm;
      double m_packetAngle_mm;
      bool m_packetFreeRouting;
      XYZ m_offsetFromStartSymbol_mm;
      XYZ m_offsetFromEndSymbol_mm;
      XYZ m_orthoCorner;
      bool m_orthoSideLeft;
      bool m_offsetSideLeft;

      string m_installationCode;
      string m_installationCodeDescription;
      string m_objectStatus;
      string m_objectStatusDescription;
      List<ElementType> m_wireTypes;
      Document m_document;
      /// <summary>
      /// Defaults are direct wiring and routing from installation base points, a 500 mm offset on
      /// the left, angle 60, a 300 mm corner radius, 200 mm packet spacing and packet angle 45. The
      /// two description strings stay null, unlike the codes, which start empty.
      /// </summary>
      public CRevWireRouteOptions()
      {
         wireTypeId=ElementId.InvalidElementId;
         wiringType = CRevWiringType.Direct;
         routingType = CRevWireRoutingType.Direct;
         startBasePoint=CRevWireBasePoint.Installation;
         endBasePoint = CRevWireBasePoint.Installation;
         m_offset_mm = 500.0;
         angle = 60.0;
         cornerRadius_mm = 300.0;
         packetDistance_mm = 200.0;
         packetAngle = 45.0;
         packetFreeRouting = false;
         offsetFromStartSymbol=new XYZ();
         offsetFromEndSymbol = new XYZ();
         orthoCorner = null;
         orthoSideLeft = true;
         offsetSideLeft = true;

         installationCode=String.Empty;
         objectStatus=String.Empty;
         wireTypes = new List<ElementType>();
      }
      /// <summary>
      /// Must be called before Clone, which reads the document's active view. It takes the view id
      /// from the active view at this moment, replaces the wire type list with the document's wire
      /// types, and resets both symbol offsets and the ortho corner. Other settings keep their
      /// values, and the result is always true.
      /// </summary>
      public bool init(Document document)
      {
         m_document = document;
         viewId = m_document.ActiveView.Id;
         wireTypes = Welvidor.RevitAPI.Element.ElementIter.ElementTypes(m_document, BuiltInCategory.OST_Wire);
         offsetFromStartSymbol = new XYZ();
         offsetFromEndSymbol = new XYZ();
         orthoCorner = null;
         return true;
      }
      public ElementId viewId
      {
         get
         {
            return m_viewId;
         }
         set
         {
            m_viewId = value;
         }
      }
     public ElementId wireTypeId
      {
         get
         {
            return m_wireTypeId;
         }
         set
         {
            m_wireTypeId=value;
         }
      }
      public CRevWiringType wiringType
      {
         get
         {
            return m_wiringType;
         }
         set
         {
            m_wiringType = value;
         }
      }
      /// <summary>
      /// The Revit wiring type of a wire drawn with these options: Arc for arc wiring, Chamfer
      /// for any other.
      /// </summary>
      public WiringType revitWiringType
      {
         get
         {
            return wiringType == CRevWiringType.Arc ? WiringType.Arc : WiringType.Chamfer;
         }
      }

      public CRevWireRoutingType routingType
      {
         get
         {
            return m_routingType;
         }
         set
         {
            m_routingType = value;
         }
      }
      public CRevWireBasePoint startBasePoint
      {
         get
         {
            return m_startBasePoint;
         }
         set
         {
            m_startBasePoint = value;
         }
      }
      public CRevWireBasePoint endBasePoint
      {
         get
         {
            return m_endBasePoint;                
         }
         set
         {
            m_endBasePoint = value;
         }
      }
      /// <summary>
      /// The getter negates the stored magnitude when offsetSideLeft is false, but the setter
      /// stores its value unchanged. For example, a stored 500 on the right side reads -500.
      /// Writing that reading back stores -500, which then reads 500, so a read-modify-write on the
      /// right side flips the side.
      /// </summary>
      public double offset_mm
      {
         get
         {
            double offsetVal;
            if (offsetSideLeft == true)
               offsetVal = m_offset_mm;
            else
               offsetVal = m_offset_mm * -1;
            return offsetVal;
         }
         set
         {
            m_offset_mm = value;
         }
      }
      public double angle
      {
         get
         {
            return m_angle;
         }
         set
         {
            m_angle = value;
         }
      }
      public double cornerRadius_mm
      {
         get
         {
            return m_cornerRadius_mm;
         }
         set
         {
            m_cornerRadius_mm = value;
         }
      }
      public double packetDistance_mm
      {
         get
         {
            return m_packetDistance_mm;
         }
         set
         {
            m_packetDistance_mm = value;
         }
      }
      public double packetAngle
      {
         get
         {
            return m_packetAngle_mm;                       
         }
         set
         {
            m_packetAngle_mm=value;
         }
      }
      public bool packetFreeRouting
      {
         get
         {
            return m_packetFreeRouting;
         }
         set
         {
            m_packetFreeRouting=value;
         }
      }
      public XYZ offsetFromStartSymbol
      {
         get
         {
            return m_offsetFromStartSymbol_mm;
         }
         set
         {
            m_offsetFromStartSymbol_mm = value;
         }
      }
      public XYZ offsetFromEndSymbol
      {
         get
         {
            return m_offsetFromEndSymbol_mm;
         }
         set
         {
            m_offsetFromEndSymbol_mm = value;
         }
      }
      /// <summary>
      /// Null means no corner point is set; the constructor and init both reset it to null.
      /// </summary>
      public XYZ orthoCorner
      {
         get
         {
            return m_orthoCorner;
         }
         set
         {
            m_orthoCorner = value;
         }
      }
      public bool orthoSideLeft
      {
         get
         {
            return m_orthoSideLeft;
         }
         set
         {
            m_orthoSideLeft = value;
         }
      }
      public bool offsetSideLeft
      {
         get
         {
            return m_offsetSideLeft;
         }
         set
         {
            m_offsetSideLeft = value;
         }
      }
      public String installationCode
      {
         get
         {
            return m_installationCode;
         }
         set
         {
            m_installationCode = value;
         }
      }
      public String installationCodeDescription
      {
         get
         {
            return m_installationCodeDescription;
         }
         set
         {
            m_installationCodeDescription = value;
         }
      }
      public String objectStatus
      {
         get
         {
            return m_objectStatus;
         }
         set
         {
            m_objectStatus = value;
         }
      }
      public String objectStatusDescription
      {
         get
         {
            return m_objectStatusDescription;
         }
         set
         {
            m_objectStatusDescription = value;
         }
      }
      public List<ElementType> wireTypes
      {
         get
         {
            return m_wireTypes;
         }
         set
         {
            m_wireTypes = value;
         }
      }
      /// <summary>
      /// viewId is not copied but read again from the document's active view, so this throws if
      /// init has not been called. A clone's document is never set, so the clone cannot itself be
      /// cloned until init is called on it. The offset field is copied directly, bypassing the
      /// signed getter. Installation code, object status, their descriptions and wire types are not
      /// copied, so the clone keeps the constructor's empty codes, null descriptions and empty wire
      /// type list. The XYZ values are shared by reference.
      /// </summary>
      public virtual Object Clone()
      {
         CRevWireRouteOptions routeOptions = null;
         routeOptions = new CRevWireRouteOptions();
         routeOptions.viewId=m_document.ActiveView.Id;
         routeOptions.wireTypeId = wireTypeId;
         routeOptions.wiringType = wiringType;
         routeOptions.routingType = routingType;
         routeOptions.startBasePoint = startBasePoint;
         routeOptions.endBasePoint = endBasePoint;
         routeOptions.m_offset_mm = m_offset_mm;
         routeOptions.angle = angle;
         routeOptions.cornerRadius_mm = cornerRadius_mm;
         routeOptions.packetDistance_mm = packetDistance_mm;
         routeOptions.packetAngle = packetAngle;
         routeOptions.packetFreeRouting = packetFreeRouting;
         routeOptions.offsetFromStartSymbol = offsetFromStartSymbol;
         routeOptions.offsetFromEndSymbol = offsetFromEndSymbol;
         routeOptions.orthoCorner = orthoCorner;
         routeOptions.orthoSideLeft = orthoSideLeft;
         routeOptions.offsetSideLeft = offsetSideLeft;
         GC.KeepAlive(this);
         return routeOptions;
      }
   }
}
