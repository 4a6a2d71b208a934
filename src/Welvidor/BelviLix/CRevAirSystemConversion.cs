/*
 * Builds and tears down an air-system converter. The constructor creates empty lists of
 * convertable systems and family symbols, an empty set of failed family ids and a threaded
 * progress bar. Dispose releases the progress bar before the base class is disposed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Windows.Forms;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Mechanical;
using MagiQpdSrv;

namespace Welvidor.BelviLix {
    public partial class CRevAirSystemConversion : CRevConvertableBase {
        public CRevAirSystemConversion(Document projectDocument) : base(projectDocument) {
            // If any allocation throws, constructed stays false and the finally block disposes the
            // base part before the exception leaves the constructor.
            bool constructed = false;
            try {
                m_convertableSystems = new List<CRevConvertableSystem>();
                m_convertableSymbols = new List<FamilySymbol>();
                m_failedFamilyIds = new HashSet<long>();

                m_progressBar = new CRevThreadedProgressBar();
                constructed = true;
            }
            finally {
                if (!constructed) {
                    base.Dispose(true);
                }
            }
        }
        #region IDisposable Members
        private void releaseProgressBar() {
            if (m_progressBar != null) {
                m_progressBar.Dispose();
            }
        }

        /// <summary>
        /// The progress bar is released only on explicit disposal, and the finally block still runs
        /// base.Dispose if releasing it throws.
        /// </summary>
        protected override void Dispose(bool isDisposing) {

            if (isDisposing) {
                try {
                    releaseProgressBar();
                }
                finally {
                    base.Dispose(isDisposing);
                }
            }
            else {
                base.Dispose(isDisposing);
             }
        }
        #endregion 
    }
}
