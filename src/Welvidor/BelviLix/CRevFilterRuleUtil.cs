/*
 * Keeps a caller-supplied callback in a static slot so that the static openRIFilterRuleDialog can
 * run it without an instance. Constructing an instance installs its callback, and disposing it
 * empties the slot. The slot is shared, so the last instance constructed wins, and disposing any
 * instance clears the slot for all of them.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Class containing filter rule functionality.
    /// </summary>
    public class CRevFilterRuleUtil : IDisposable
    {   
        private static FilterRuleDelegate filterRuleDialogDelegate
        {
            get { return sm_FilterRuleDialogDelegate; }
            set { sm_FilterRuleDialogDelegate = value; }
        }

        private static FilterRuleDelegate sm_FilterRuleDialogDelegate;

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe delegate bool FilterRuleDelegate(CMrvRunningIndexSettings* settings);

        /// <summary>
        /// A null callback is rejected with ArgumentException before anything is stored.
        /// </summary>
        public CRevFilterRuleUtil(FilterRuleDelegate frd)
        {
            if (frd == null)
            { throw new ArgumentException("frd is null"); }
            filterRuleDialogDelegate = frd;
        }

        private void dispose()
        {
            filterRuleDialogDelegate = null;
            
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool openRIFilterRuleDialog(CMrvRunningIndexSettings * settings)
        {
            // The settings pointer is passed on unchanged. If no instance exists or the slot was
            // cleared, invoking the null delegate throws NullReferenceException.
            return filterRuleDialogDelegate(settings);
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) { dispose(); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
