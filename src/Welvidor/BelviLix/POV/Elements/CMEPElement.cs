using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
    /// <summary>
    /// An MEP element (curve or solid part) of the provision-for-void model: whether its geometry
    /// has volume, whether all its connectors are round and whether its offsets come from its
    /// collision shape.
    /// </summary>
    internal abstract class CMEPElement : CElement
    {
        public CMEPElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
        }

        /// <summary>
        /// True when one of the element's solids has volume.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool geometryHasVolume()
        {
            if (solids != null)
            {
                foreach (Solid solid in solids)
                {
                    if (solid != null && solid.Volume > 0.0)
                        return true;
                }
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool getAllConnectorsRound()
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool getOffsetsByCollisionShape()
        {
            return false;
        }
    }
}
