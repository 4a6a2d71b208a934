using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The demand on property array or arrays
    /// </summary>
    public class CRevPropertyArrayDemand : IRevEnvironmentDemand
    {

        /// <summary>
        /// property arrays, if any required
        /// </summary>
        private List<PropertyArrayId> m_requiredArrays;

        /// <summary>
        /// constructor
        /// </summary>
        public CRevPropertyArrayDemand()
        {
            requiredArrays = new List<PropertyArrayId>();
        }

        /// <summary>
        /// required array accessor
        /// </summary>
        public List<PropertyArrayId> requiredArrays
        {
            get
            {
                return m_requiredArrays;
            }

            set
            {
                m_requiredArrays = value;
            }
        }

		/// <summary>
		/// checks if the demand has fulfilled
		/// </summary>
		/// <param name="doc">document containing the system being worked</param>
		/// <returns>the result of the check</returns>
		public virtual CRevOperationResult checkDemand(Document doc)
        {
            CRevDocument revDoc = null;

            CRevOperationResult retVal = new CRevOperationResult();

            // With no required arrays the document is not touched and a default result is
            // returned.
            if (requiredArrays.Count > 0)
            {

                revDoc = CRevDocument.get(doc);

                // Creates or updates the listed shared-parameter arrays in the document; the
                // result returned does not reflect this call.
                CRevDocumentUtil.updateSharedParameterArrays(revDoc, requiredArrays);
            }

            GC.KeepAlive(this);

            return retVal;
        }
    }
}
