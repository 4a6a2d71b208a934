/*
 * Declares a data holder for one end of a wire, and an updater class that only stores the end
 * element given to its constructor.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor.BelviLix;
using Welvidor.RevitAPI;

namespace Welvidor.BelviLix.Electrical
{
   public class CRevWireEndPointData
   {
      public Wire wire;
      public Connector endConnector;
      public int systemClassification;
      public XYZ routeEndPoint;
      public int endVertexIndex;
   }

   public class CRevElementWireUpdater
   {
      private CRevElement m_endElement;
      public CRevElementWireUpdater(CRevElement endElement)
      {
         m_endElement = endElement;
      }
   }
}
