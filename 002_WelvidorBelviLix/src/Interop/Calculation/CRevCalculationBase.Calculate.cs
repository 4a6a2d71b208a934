using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public abstract partial class CRevCalculationBase
	{
		/// <summary>
		/// Runs the calculation through its steps: the provider's network, the options, the
		/// calculation, the update to the project in one transaction, the selection and the report.
		/// False when no network is got or a step cannot continue.
		/// </summary>
		public bool calculate()
		{
			CRevNetworkNew network = null;
			if (!m_networkProvider.tryGetNetwork(ref network))
				return false;

			m_partWork = createPartWork(network);
			setExistingCalculationReportSettings();
			setCalculationOptions();
			setCalculationStandard();
			setReportUnits();

			if (!doPrecalculationActions() || !updateParametersOfGroupedElements() || !runCalculation())
				return false;

			using (Transaction transaction = new Transaction(m_mainDocument.document, transactionText))
			{
				transaction.Start();
				updateToProject();
				updateToProjectPhase2();
				transaction.Commit();
			}

			writeCalculationReportSettingsToRegistry();
			setNetworkSelected();
			return showCalculationReport();
		}
	}
}
