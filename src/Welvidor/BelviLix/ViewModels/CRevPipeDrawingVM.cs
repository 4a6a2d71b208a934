/*
 * Pipe counterpart of the duct dialog model, shared as one lazily created instance.
 */
namespace Welvidor.BelviLix.ViewModels {

    public class CRevPipeDrawingVM : CRevPvCurveDrawingBaseVM {

        static CRevPipeDrawingVM m_instance;

        public static CRevPipeDrawingVM instance => m_instance ?? (m_instance = new CRevPipeDrawingVM());
    }
}
