/*
 * Holds a void together with its document, its own element, its host, a box and a cylinder, each
 * returned as stored. The two solids, the void shape and the one used for checks, are built by
 * getSolid and getCheckSolid when first read and then kept.
 */
using System;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CVoidElement
    {
        // CDocument
        protected CDocument                 m_doc;
        // CRevElement
        protected CRevElement               m_elem;
        // CRevElement - The element that contains the void.
        protected CRevElement               m_host;
        // CBox
        protected CBox                      m_box_ft;
        // CCylinder
        protected System.ValueType          m_cylinder_ft;
        // Solid
        protected Solid                     m_solid;
        // Solid
        protected Solid                     m_checkSolid;

        public CDocument                    document
        {
            get
            {
                CDocument   doc = m_doc;
                return doc;
            }
        }
        public CRevElement                  element
        {
            get
            {
                CRevElement   elem = m_elem;
                return elem;
            }
        }
        public CRevElement                  host
        {
            get
            {
                CRevElement    host = m_host;
                return host;
            }
        }
        public CBox                         box_ft
        {
            get
            {
                CBox   cb = m_box_ft;
                return cb;
            }
        }
        /// <summary>
        /// The cylinder is held as a boxed System.ValueType, so readers must cast it back to its
        /// struct type; it stays null until set.
        /// </summary>
        public System.ValueType             cylinder_ft
        {
            get
            {
                System.ValueType    cy = m_cylinder_ft;
                return cy;
            }
        }
        public Solid                        solid
        {
            get
            {
                // Built by getSolid on first read and reused afterwards; a null result leaves the
                // field empty, so the next read tries again.
                if (m_solid == null)
                {
                    m_solid = getSolid();
                }
                Solid   sol = m_solid;
                return sol;
            }
        }
        public Solid                        checkSolid
        {
            get
            {
                // Cached the same way as solid, through getCheckSolid.
                if (m_checkSolid == null)
                {
                    m_checkSolid = getCheckSolid();
                }
                Solid  sol = m_checkSolid;
                return sol;
            }
        }
    }
}
