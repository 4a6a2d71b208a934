/*
 * Abstract base for rubber-band drawing items: each keeps the Revit document and must handle a
 * cursor-position update with suffix text, and a stop.
 */
using Autodesk.Revit.DB;
using System;
using MCREV_Common;
using View = Autodesk.Revit.DB.View;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public abstract class MagiRubberDrawBase
    {
        protected Document RevitDocument { get; set; }

        public abstract void OnRubberUpdatePosition(XYZ  mousePos, String suffixText);
        public abstract void OnRubberStop();

        public MagiRubberDrawBase(Document doc)
        {
            RevitDocument = doc;
        }
    }
}
