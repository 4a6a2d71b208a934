using System;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix.Features.Calculation
{
    /// <summary>
    /// Runs one duct work calculation (T) over the network picked from the selection, or the whole
    /// network of the picked element.
    /// </summary>
    public class CalculationsCommon<T> where T : CRevCalculationBase
    {
        private readonly UIApplication m_uiApplication;

        public CalculationsCommon(UIApplication uiApp)
        {
            m_uiApplication = uiApp;
        }

        public bool Do()
        {
            IRevNetworProvider networkProvider = new CRevPickNetworkProvider(m_uiApplication.ActiveUIDocument, CalculationDiscipline.Ventilation, false, false, false);
            T calculation = (T)Activator.CreateInstance(typeof(T), m_uiApplication, networkProvider);
            try
            {
                return calculation.calculate();
            }
            finally
            {
                (calculation as IDisposable)?.Dispose();
            }
        }
    }
}
