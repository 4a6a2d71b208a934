/*
 * View model for a tree item with role RITreeItemRole.Format in a CRevRITreeVM tree, which can own
 * a native CMrvRunningIndexItem reached through a raw pointer. The item counts as active only
 * while it has child nodes. Disposal follows the standard dispose pattern: the public Dispose
 * calls Dispose(true), which passes the native item to CRunningIndexNative.destroyItem and clears
 * the pointer, and then suppresses finalization.
 */
using System;
using Autodesk.Revit.DB;

using Welvidor.WPFAPI.ViewModels;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using System;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevRIFormatITemVM : CRevRIITemBaseVM, IDisposable
    {
        /********************************************************************************
        * Member variables                                                              *
        ********************************************************************************/

        #region Member variables

        unsafe private CMrvRunningIndexItem* m_riModel;

        #endregion Member variables

        /********************************************************************************
        * CRevRIFormatVM: Properties                                                    *
        ********************************************************************************/

        #region Properties


        // Overrides
        public override Boolean IsActive
        {
            get
            {
                // A null Nodes collection and an empty one both make the item inactive.
                if (this.Nodes != null && this.Nodes.Count > 0)
                    // Active if we have non empty child nodes
                    return true;

                return false;
            }
        }

        #endregion Properties

        /********************************************************************************
        * Construction / Destruction                                                    *
        ********************************************************************************/

        #region Construction / Destruction

        unsafe protected CRevRIFormatITemVM(CRevRITreeVM owner, TreeItemVM parent, String name)
            : base(owner, parent, name, RITreeItemRole.Format)
        {
            // Starts with no native item, so disposing before one is attached releases nothing
            // native.
            m_riModel = null;
        }

        unsafe private void m_disposeImpl()
        {
            // The pointer is cleared after release, so a second dispose skips destroyItem instead
            // of passing the same item again.
            if (m_riModel != null) // NULLPTR
            {
                CMrvRunningIndexItem* item = m_riModel;
                CRunningIndexNative.destroyItem(item, 1u);
                m_riModel = null;
            }
            // Keeps this object reachable until the native release has finished, so it cannot be
            // finalized during the call.
            GC.KeepAlive(this);
        }
        
        /// Free allocated memory here or anything else
        protected virtual void Dispose(Boolean A_0)
        {
            if (A_0)
            {
                m_disposeImpl();
            }
            else
            {
                // When A_0 is false, only the base cleanup runs and the native item is left
                // untouched.
                base.Dispose(false);
            }
        }

        /// Public implementation of Dispose pattern callable by consumers.
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion Construction / Destruction
    }
}
