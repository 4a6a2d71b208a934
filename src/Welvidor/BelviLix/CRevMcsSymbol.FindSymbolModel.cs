using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevMcsSymbol
    {
        /// <summary>The 2D symbol with the id from the document's dataset, written to symbol; false when the dataset has none.</summary>
        public static unsafe bool findSymbolModel(Document document, string id, CMcSymbolModel* symbol)
        {
            if (document == null || string.IsNullOrEmpty(id) || symbol == null)
                return false;
            return MrvNative.findSymbolModel(CRevDocument.get(document).datasetProject(), id, symbol);
        }
    }
}
