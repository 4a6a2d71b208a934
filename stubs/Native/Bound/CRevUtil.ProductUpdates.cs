// Stand-in for the native engine's product data (product property sets and 2D symbol models) that the engine's update-to-project callbacks bring into the open project. No product database here: no product has anything to bring, nothing is updated.
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool updateAdditionalPropertiesToProject(HWND__* ownerWnd, CPrjProductArray* products, CCommandWrapper.AdditionalPropsId selectionId, [MarshalAs(UnmanagedType.U1)] bool updateInstanceParams, CMrvClassification* activeClassification) => false;

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool updateAdditionalPropertiesToProject(CMrvSchematicSymbolArray* schemSymbolArray, [MarshalAs(UnmanagedType.U1)] bool updateInstanceParams) => false;

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool update2DSymbolsToProject(CMrvProject* prj, CQpd.partClassId pcId, CPrjProduct* product) => false;

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool update2DSymbolsToProject(CMrvProject* prj, CQpd.partClassId pcId, CMrvElecConnNode* eConnNode) => false;

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool update2DSymbolsToProject(CMrvProject* prj, CMrvSchematicSymbol* schemSymbol) => false;
    }
}
