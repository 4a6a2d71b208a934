/*
 * Removes revisions from a Revit document. deleteAllReversions first creates one new revision in
 * its own committed transaction. It then collects every other revision element and hands that list
 * to deleteElements, returning its result. The class also offers an itemGeneralized event, with
 * locked add/remove and a raiser, and a failed dictionary keyed by long that callers can read.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    partial class CRevProjectCleanUp
    {
        #region View model property changing

        #region Event handler
        /// <summary>
        /// Backing delegate for itemGeneralized. It is null while no handler is attached.
        /// </summary>
        private EventHandler itemGeneralizedEvent;

        public event EventHandler itemGeneralized
        {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler during the Combine/Remove read-modify-write.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                itemGeneralizedEvent = (EventHandler)Delegate.Combine(itemGeneralizedEvent, value);

                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                itemGeneralizedEvent = (EventHandler)Delegate.Remove(itemGeneralizedEvent, value);

                GC.KeepAlive(this);
            }
        }
        #endregion // Event handler

        #region Event raiser
        /// <summary>
        /// Forwards both arguments unchanged to every subscribed handler. It does nothing when
        /// there are no handlers.
        /// </summary>
        protected void raise_itemGeneralized(object value0, EventArgs value1)
        {
            // Copies the delegate to a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a null invocation.
            EventHandler itemGeneralizedEvent = this.itemGeneralizedEvent;

            if (itemGeneralizedEvent != null)
            {
                itemGeneralizedEvent(value0, value1);
            }
        }
        #endregion // Event raiser
        #endregion // View model property changing

        #region Constructor
        public CRevProjectCleanUp(Document doc)
        {
            m_document = doc;
            // Starts empty and is exposed as-is through failed; nothing in this file adds entries.
            m_failed = new Dictionary<long, string>();
            m_dmyArgs = new EventArgs();
        }

        #endregion // Constructor

        #region Methods
        /// <summary>     
        ///  clean up project
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool deleteAllReversions()
        {
            List<Autodesk.Revit.DB.Element> elements = null;
            ElementId firstElementId = null;
            Transaction tr = null;
            Revision aRevision = null;

            elements = new List<Autodesk.Revit.DB.Element>();
            firstElementId = null;

            using (tr = new Transaction(m_document, "creating new revision in project"))
            {
                tr.Start();

                // If Create returns null, firstElementId stays null, so the id check below
                // excludes nothing and every revision is collected.
                aRevision = Revision.Create(m_document);

                if (aRevision != null)
                {
                    firstElementId = aRevision.Id;
                }

                // The new revision is committed before any revision is gathered for deletion, so
                // it appears in GetAllRevisionIds and is then filtered out by id.
                tr.Commit();
            }

            ICollection<ElementId> revisionIds = Revision.GetAllRevisionIds(m_document);

            foreach (ElementId elementId in revisionIds)
            {
                Autodesk.Revit.DB.Element element = null;

                element = m_document.GetElement(elementId);

                // Example: with existing revisions 101 and 102 and new revision 205, ids 101 and
                // 102 are collected and 205 stays.
                if (elementId != firstElementId)
                {
                    // Null or no-longer-valid elements are skipped rather than handed on for
                    // deletion.
                    if (element != null && element.IsValidObject)
                    {
                        elements.Add(element);
                    }
                }
            }

            GC.KeepAlive(this);

            // The deletion itself and its success flag come from deleteElements.
            return deleteElements(elements);
        }// public bool deleteAllReversions()
        #endregion // Methods

        #region Accessors
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see later changes and can modify its
        /// contents.
        /// </summary>
        public Dictionary<long, string> failed
        {
            get
            {
                return m_failed;
            }
        }// public Dictionary<long,string> failed ...

        #endregion // Accessors
        #region Members
        private Document m_document;
        private Dictionary<long, string> m_failed;
        private EventArgs m_dmyArgs;
        #endregion
    }// class CRevProjectCleanUp
}// mamespace
