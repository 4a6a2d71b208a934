// Stand-in for the native engine's wide-string marshalling and resource lookup that CRevString calls (X* helpers).

namespace Welvidor.BelviLix
{
    public partial class CRevString
    {
        /// When set, looked-up texts are shown with their id in front.
        static int XUpdateFromQbase;

        unsafe static CWsz* XCWsz_Implicit_from_Cs(string text) => CWsz.Create(text);

        unsafe static void XCWsz_Dealloc_to_Desturctor(CWsz* text) => NativeHeap.Free(text);

        unsafe static void XCWszCopyConstructor(CWsz* target, CWsz* source) => target->assign(source->ToString());

        unsafe static int XValueArrayLength(CWszArray* array) => array->count;

        unsafe static string XValueArrayGetString(CWszArray* array, int index) => array->items[index]->ToString();

        unsafe static string XValueArrayToCs(CWszArray array) => string.Join(", ", CWszArrayToStringList(&array));

        unsafe static bool getResourceString(int txtId, CWsz* text)
        {
            string found = resourceStrByQbaseId(txtId);
            if (found == null) return false;
            text->assign(found);
            return true;
        }
    }
}
