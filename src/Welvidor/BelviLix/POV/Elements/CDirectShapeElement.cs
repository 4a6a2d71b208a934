/*
 * Solid element for a DirectShape: a grille thickness of 0 keeps hasGrille false, getHasDirAbove
 * always answers true, and dirShape returns the stored DirectShape.
 */
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CDirectShapeElement : CSolidElement
    {
        // DirectShape
        protected DirectShape     m_dirShape;

        public DirectShape        dirShape
        {
            get
            {
                DirectShape    ds = m_dirShape;
                return ds;
            }
        }

        protected override  double  getGrilleThickness_mm()
        {
            double    d = 0.0;
            return d;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool getHasDirAbove()
        {
            bool    b = true;
            return b;
        }
    }
}
