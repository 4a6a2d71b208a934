/*
 * Segment element whose only own behavior is the collision-shape offset choice:
 * getOffsetsByCollisionShape is true only for the one category id compared there.
 */
using System;
using System.Runtime.InteropServices;

using Welvidor.BelviLix.POV;

namespace Welvidor.BelviLix.POV.Elements
{
    class CIntraSegmentElement : CSegmentElementBase
    {
        public CIntraSegmentElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool getOffsetsByCollisionShape()
        {
            if (element.category64 == -2008016L)
            {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }
    }
}
