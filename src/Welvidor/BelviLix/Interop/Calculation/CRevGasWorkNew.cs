/*
 * Specialises the pipe part work for gas. The constructor marks the work as a gas network with
 * SYSTEM range, and the work can hold a gas options pointer that it deletes on explicit disposal.
 * It writes an index-route parameter for each modelled element of the native network inside one
 * transaction. When deciding the network type, it lets gas take priority when there is at most one
 * piping system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Debug;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevGasWorkNew:CRevPipeWorkNew
    {
        private unsafe CMrvGasCalcOptions*                  m_gasCalcOptions;
        public unsafe CRevGasWorkNew(Document doc, CRevNetworkNew obj)
            : base(doc, obj)
        {
            // If the try throws, the finally disposes the base before the exception leaves the
            // constructor.
            bool createFailed = true;
            try
            {
                m_gasCalcOptions = (CMrvGasCalcOptions*)0;
                m_isGasNetwork = true;
                m_isHeatingNetwork = false;
                setRange(mrvNetwork.calculationRange.SYSTEM);
                createFailed = false;
            }
            finally
            {
                if (createFailed)
                {
                    // stop executing here and cleanup this object
                    base.Dispose(true);
                }
            }
        }

        #region Dispose pattern implementation

        /// <summary>
        /// The options are deleted only on explicit disposal; the finalizer path goes straight to
        /// base.Dispose(false).
        /// </summary>
        protected override unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Release gas calculation options
                    if (m_gasCalcOptions != (CMrvGasCalcOptions*)0)
                    {
                        CMrvGasCalcOptions* tmpPtr = m_gasCalcOptions;
                        if(tmpPtr != null)
                        {
                            Module1.MrvDeleteGasCalculationOptions(tmpPtr, (uint)AllocFlag.All);
                        }
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion //Dispose pattern implementation

		public unsafe CMrvGasCalcOptions* gasCalcOptions
		{
			get { return m_gasCalcOptions; }
			set { m_gasCalcOptions = value; }
		}

		/// <summary>
		/// Walks the native network from its first element onward, skipping model-less ones. It
		/// maps each id to a Revit element and sets that element's index-route parameter when the
		/// element is valid. Returns false only when the commit does not succeed; the transaction
		/// is disposed in finally either way.
		/// </summary>
		public override unsafe bool updateIndexRouteParam(Document doc)
		{
            Transaction t = new Transaction(doc);

            try
            {
			    t.Start("Update index route");
                
                CMrvPwp*    pwp = Module1.MrvNetworkFirst(m_mrvNetwork);
                while(pwp != null)
                {
                    if(Module1.MrvNdmIsModelLess((CMrvXwp*)pwp))
                    {
                        // The next pointer is fetched before continue; without it the loop would
                        // not advance.
                        pwp = Module1.MrvNetworkNext(pwp);
                        continue;
                    }


                    CRevDetailedElement elem = m_elemIdManager.Element(Module1.MrvDwpId((CMrvXwp*)pwp), doc);
                    if ((bool)elem && elem.element.IsValidObject == true)
                    {
                        setIndexRouteParameter(elem, pwp);
                    }
                    pwp = Module1.MrvNetworkNext(pwp);
                }

                if (t.Commit() != TransactionStatus.Committed)
                {
                    return false;
                }
			}
			finally
			{
				t.Dispose();
			}
			return true;		
		}

		/// <summary>
		/// Returns false when no piping systems were fetched. With zero or one system, a gas system
		/// forces a gas network. Otherwise the base method decides, its result is discarded, and
		/// true is returned. Example: gas plus any second system is two systems, so the base logic
		/// runs.
		/// </summary>
		protected override bool solveNetWorkType()
		{
            if (m_pipingSystems == null)
            {
                return false;
            }

            if (m_pipingSystems.Count < 2)
            {
                foreach (PipingSystemType pst in m_pipingSystems)
                {
                    if (pst.SystemClassification == (MEPSystemClassification)PipeSystemType.GasPiping)
                    {
                        // force to be "gas network"
                        m_isGasNetwork = true;
                        return true;
                    }
                }
            }

			// standard solving method when some other pipe type than Gas is selected...
			base.solveNetWorkType();
			return true;

		}

		/// <summary>
		/// Gas piping is the only accepted system type in the list.
		/// </summary>
		protected List<PipeSystemType> acceptedSystemTypes()
		{
			List<PipeSystemType> systems = new List<PipeSystemType>();
            // Accept only Pipe Type as Systems
            systems.Add(PipeSystemType.GasPiping);
			return systems;
		}
    }
}
