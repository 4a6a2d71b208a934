/*
 * Moves one of two joined connectors onto the other's origin, choosing which one moves from the
 * kind of element that owns each. The constructors fill a list of part types that may be moved.
 * adjustPosition wraps both owners, then applies a curve rule when allowCurveMoving is set,
 * followed by a part-type rule; each rule prefers moving con1.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevAdjustConnectorLocationByPartTypes : CRevAdjustConnectorLocation
    {
        public CRevAdjustConnectorLocationByPartTypes(List<PartType> adjustableParts):base(true)
        {
            allowedMovingPartTypes = new List<PartType>();
            allowedMovingPartTypes.AddRange(adjustableParts);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Chains to the single-type constructor, which creates the list, so partType2 is appended
        /// after partType1.
        /// </summary>
        public CRevAdjustConnectorLocationByPartTypes(PartType partType1, PartType partType2) 
            : this(partType1)
        {
            allowedMovingPartTypes.Add(partType2);
            GC.KeepAlive(this);
        }

        

        public CRevAdjustConnectorLocationByPartTypes(PartType partType1):base(true)
        {
            allowedMovingPartTypes = new List<PartType>();
            allowedMovingPartTypes.Add(partType1);
            GC.KeepAlive(this);
        }

        public override void adjustPosition(CRevConnector con1, CRevConnector con2)
        {
            CRevDetailedElement de1;
            CRevDetailedElement de2 = null;

            de1 = null;
            if (allowedMovingPartTypes == null)
                return;
            
            de2 = new CRevDetailedElement(con1.owner);
            de1 = new CRevDetailedElement(con2.owner);

            // The curve step and the part-type step are independent, so one call can move con1
            // twice, or move both connectors (con1 beside a curve, then con2 because its owner's
            // type is listed).
            if (allowCurveMoving && de2.isCurve())
            {
                con1.moveNextTo(con2.connector.Origin);
            }
            else if (allowCurveMoving && de1.isCurve())
            {
                con2.moveNextTo(con1.connector.Origin);
            }

            if (allowedMovingPartTypes.Contains((PartType)de2.partType))
                con1.moveNextTo(con2.connector.Origin);
            else if (allowedMovingPartTypes.Contains((PartType)de1.partType))
                con2.moveNextTo(con1.connector.Origin);

            GC.KeepAlive(this);
        }

        protected List<PartType> allowedMovingPartTypes { get; set; }
    }
}
