/*
 * Shared base for segment elements: the bounding box comes from the element's solids, there is no
 * grille, and the direction-above answer is true. Insulation is found through Revit's insulation
 * ids for the host element and wrapped as geometry under the document transform.
 * getInsulationSolids then keeps only the solids that Module1.isValidSolid accepts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.POV.Elements
{
    abstract partial class CSegmentElementBase : CSolidElement
    {
        public CSegmentElementBase(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
        }

        protected override BoundingBox getBoundingBox_ft()
        {
            BoundingBox      bb = null;

            if (solids != null)
            {
                bb = Module1.getSolidsBoundingBox(solids, null);
            }
            GC.KeepAlive(this);
            return bb;
        }

        protected override double getGrilleThickness_mm()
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

        /// <summary>
        /// Geometry of the insulation on the element, moved into GUI space; null when insulation is
        /// off or the element has none.
        /// </summary>
        protected virtual CRevElementGeometry getInsulationGeometry()
        {
            if (useInsulation == false || element == null || element.element == null)
                return null;
            Document doc = element.element.Document;
            // Takes the first insulation id that resolves to an element; any further insulation
            // elements on the same host are ignored.
            foreach (ElementId id in InsulationLiningBase.GetInsulationIds(doc, element.element.Id))
            {
                Element insu = doc.GetElement(id);
                if (insu == null)
                    continue;
                CRevElementGeometry geom = new CRevElementGeometry(insu, false);
                if (m_doc.transform != null)
                    geom.transform = m_doc.transform;
                geom.checkAllObjects = true;
                return geom;
            }
            return null;
        }

        protected virtual List<Solid> getInsulationSolids()
        {
            // CRevElementGeometry
            CRevElementGeometry     geom;
            // Options
            Options                 opts;
            // List<Solid>
            List<Solid>             allSolids, insuSolids;

            geom = getInsulationGeometry();
            if (geom == null)
            {
                return null;
            }
            // Fine detail, computed references and no hidden objects decide which solids the
            // insulation yields.
            opts = new Options();
            opts.ComputeReferences = true;
            opts.DetailLevel = ViewDetailLevel.Fine;
            opts.IncludeNonVisibleObjects = false;
            allSolids = geom.getGeometrySolids(opts);
            if (allSolids == null || allSolids.Count <= 0)
            {
                GC.KeepAlive(this);
                return null;
            }
            // The list is created only when a solid passes Module1.isValidSolid, so callers get
            // null rather than an empty list when none do.
            insuSolids = null;
            foreach (Solid sol in allSolids)
            {
                if (Module1.isValidSolid(sol))
                {
                    if (insuSolids == null)
                    {
                        insuSolids = new List<Solid>();
                    }
                    insuSolids.Add(sol);
                }
            }
            GC.KeepAlive(this);
            return insuSolids;
        }
    }
}
