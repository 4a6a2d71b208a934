/*
 * Adapts a Revit FabricationPart to the solid-element model. Size and roundness are read from the
 * part's connectors that are neither undefined nor electrical. Insulation comes from the part's
 * lining geometry, wrapped and moved by the document transform. The bounding box comes from the
 * solids, and volume is always reported as absent. Insulation geometry and meshes are built lazily
 * on first read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Geometry;

using Welvidor.BelviLix.POV;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CFabPartElement : CSolidElement
    {
        protected FabricationPart                m_fabPart;
        protected CRevElementGeometry            m_insuGeometry;
        protected List<Mesh>                     m_meshes;

        protected static MethodInfo              sm_getInsuGeomElem;

        public FabricationPart                   fabPart
        {
            get
            {
                FabricationPart    part = m_fabPart;
                return part;
            }
        }
        public bool                              isStraight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool    b = m_fabPart.IsAStraight();
                GC.KeepAlive(this);
                return b;
            }
        }
        public CRevElementGeometry               insulationGeometry
        {
            get
            {
                // Cached on first read; a null result is not kept, so the lookup repeats on each
                // read until it yields geometry.
                if (m_insuGeometry == null)
                {
                    m_insuGeometry = getInsulationGeometry();
                }
                return m_insuGeometry;
            }
        }
        public List<Mesh>                        meshes
        {
            get
            {
                // Same lazy caching as insulationGeometry, through the overridable getMeshes.
                if (m_meshes == null)
                {
                    m_meshes = getMeshes();
                }
                return m_meshes;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool geometryHasVolume()
        {
            bool    b = false;
            return b;
        }

        protected virtual CRevElementGeometry getInsulationGeometry()
        {
            // GeometryElement
            GeometryElement         geomEl = null;
            // CRevElementGeometry
            CRevElementGeometry     geom;

            geom = null;
            // With the shared useInsulation switch off, the part is not even queried for
            // insulation.
            if (useInsulation == false)
            {
                return null;
            }
            if (fabPart.HasInsulation == false)
            {
                GC.KeepAlive(this);
                // No insulation exists for this component
                return null;
            }
            geomEl = getInsulationGeometryElement();
            if (geomEl == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            // Wrap the lining geometry with the Revit document, apply the document transform when
            // one is set, and turn on checkAllObjects.
            geom = new CRevElementGeometry(geomEl, m_doc.document);
            if (m_doc.transform != null)
            {
                geom.transform = m_doc.transform;
            }
            geom.checkAllObjects = true;

            GC.KeepAlive(this);
            return geom;
        }

        /// <summary>
        /// Overridable hook that supplies the raw lining geometry which getInsulationGeometry
        /// wraps.
        /// </summary>
        protected virtual GeometryElement getInsulationGeometryElement()
        {
            GeometryElement  geomEl = fabPart.GetInsulationLiningGeometry();
            GC.KeepAlive(this);
            return geomEl;
        }

        protected override BoundingBox getBoundingBox_ft()
        {
            BoundingBox      bb = null;

            bb = null;
            if (solids != null)
            {
                // The box spans the part's solids; with no solids the result stays null.
                bb = Module1.getSolidsBoundingBox(solids, null);
            }
            GC.KeepAlive(this);
            return bb;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool getAllConnectorsRound()
        {
            // ConnectorSet
            ConnectorSet       cstor = null;
            // IEnumerator
            System.Collections.IEnumerator      enumerator;
            // Autodesk.Revit.DB.Connector
            Connector      con;
            // Domain
            Domain         dom;
            // Set once a connector with a defined, non-electrical domain is seen, so a part with
            // only electrical or undefined connectors reports false rather than true.
            bool    nconty;

            nconty = false;
            enumerator = null;
            con = null;
            // Example: two round duct connectors and one electrical connector give true. One
            // rectangular duct connector gives false as soon as it is reached. A null connector
            // set gives false.
            cstor = getConnectorSet();
            if (cstor == null)
            {
                return false;
            }
            try
            {
                enumerator = cstor.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    con = (Connector)enumerator.Current;
                    if (con == null)
                    {
                        continue;
                    }
                    dom = con.Domain;
                    if (dom == Domain.DomainUndefined || (dom == Domain.DomainElectrical))
                    {
                        continue;
                    }
                    nconty = true;
                    if (con.Shape != ConnectorProfileType.Round)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                }
            }
            finally
            {
                // Disposes the enumerator on every exit, including the early return from inside
                // the loop.
                if (enumerator is System.IDisposable)
                {
                    (enumerator as System.IDisposable).Dispose();
                }
            }
            if (nconty == false)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        // Return the nominal dimensions o the geometry.
        protected override DimensionData getNominalDimensions_mm()
        {
            // DimensionData
            DimensionData  dims = this.getStraightDimensions_mm();
            return dims;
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
        /// Meshes of the part's geometry; null when it has no geometry.
        /// </summary>
        protected virtual List<Mesh> getMeshes()
        {
            return geometry != null ? geometry.meshes : null;
        }

        /// <summary>
        /// Size of the part's first duct or pipe connector in millimetres (diameter when round,
        /// else width and height); null when it has none.
        /// </summary>
        protected DimensionData getStraightDimensions_mm()
        {
            // Only the first connector that passes the domain filter counts; later connectors are
            // ignored, even if their size differs. Example: a round connector of Radius 0.25 gives
            // a diameter of 0.5 before CUtils.length_ft2mm converts it.
            ConnectorSet cset = getConnectorSet();
            if (cset == null)
                return null;
            foreach (Connector con in cset)
            {
                if (con == null || con.Domain == Domain.DomainUndefined || con.Domain == Domain.DomainElectrical)
                    continue;
                if (con.Shape == ConnectorProfileType.Round)
                    return new DimensionData(CUtils.length_ft2mm(2.0 * con.Radius));
                return new DimensionData(CUtils.length_ft2mm(con.Width), CUtils.length_ft2mm(con.Height));
            }
            return null;
        }

        protected ConnectorSet getConnectorSet()
        {
            // ConnectorManager
            ConnectorManager    cm = null;

            // A part without a ConnectorManager yields null, which both connector checks treat as
            // having no connectors.
            cm = fabPart.ConnectorManager;
            if (cm == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            // ConnectorSet
            ConnectorSet   cset = cm.Connectors;
            GC.KeepAlive(this);
            return cset;
        }
    }
}
