/*
 * Holds a project pointer, a window and two natively allocated property arrays, and frees those
 * arrays through the dispose pattern. The constructor allocates both arrays via initialize.
 * Dispose() and the finalizer both end in bgps, which hands each non-null array to a Module1
 * routine. The project pointer is only kept and is never released here, and Dispose() suppresses
 * finalization so that path does not run bgps a second time from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using Welvidor.RevitAPI;
using MrvProperty;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Parameter;

namespace Welvidor.BelviLix
{
    public partial class CRevClassificationPropertiesMngr : IDisposable
    {
        /// <summary>
        /// bgps leaves this pointer alone, so responsibility for the project stays with the caller.
        /// </summary>
        unsafe   private CMrvProject*                                            m_prj;
        private Window                                                  m_window;
        unsafe   private CMrvPropertyArray*                                      m_allProps;
        unsafe   private CMrvAdditionalPropArray*                                m_allPropReferencesWithUpdates;
        private List<string>                                            m_updatedPropertyReferencies;

        ~CRevClassificationPropertiesMngr()
        {
            Dispose(false);
        }

        /// <summary>
        /// The parameter shadows the field of the same name; initialize is what stores it in the
        /// field.
        /// </summary>
        unsafe   public CRevClassificationPropertiesMngr(CMrvProject* m_prj, Window window)
        {
            initialize(m_prj);
            m_window = window;

        }

        /// <summary>
        /// Keeps the project and gives the manager its native property arrays (released in bgps)
        /// and an empty list of updated property references.
        /// </summary>
        unsafe private void initialize(CMrvProject* prj)
        {
            m_prj = prj;
            m_allProps = (CMrvPropertyArray*)Module1.@new((ulong)sizeof(CMrvPropertyArray));
            m_allPropReferencesWithUpdates = (CMrvAdditionalPropArray*)Module1.@new((ulong)sizeof(CMrvAdditionalPropArray));
            m_updatedPropertyReferencies = new List<string>();
        }

        private void bgpr()
        {
            bgps();
        }

        unsafe   private void bgps()
        {
            // bgps is reached both from Dispose(true) through bgpr and from the finalizer through
            // Dispose(false), so it does the same work on both paths. Each array is passed with 1
            // as the second argument, and a null array is skipped.
            CMrvPropertyArray* allProps = m_allProps;
            void* ptr;
            if (allProps != null)
            {
                ptr = Module1.azln(allProps, 1);
            }
            CMrvAdditionalPropArray* allPropRefs = m_allPropReferencesWithUpdates;
            void* ptr2;
            if (allPropRefs != null)
            {
                ptr2 = Module1.azlm(allPropRefs, 1);
            }
            // Keeps the object reachable until the native calls above have returned, so the
            // finalizer cannot run during them.
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            bool disposing = A_0;
            if (disposing)
            {
                bgpr();
            }
            else
            {
                bgps();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
