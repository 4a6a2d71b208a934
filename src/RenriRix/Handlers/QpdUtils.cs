using System.IO;
using RenriRix.Data;
using RenriRix.Interfaces;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Readies downloaded QPD/MRV content for insert. Editing the content itself is the QPD
    /// engine's (BelviLix's, not loaded by the Connect app): here the content is handed on as
    /// downloaded, read from its start, and the databases are the QPD saved to the temp folder.
    /// </summary>
    public static class QpdUtils
    {
        public static void SetAdditionalProductData(ProductData data, bool useMrvInsteadOfQpd)
        {
            Rewind(useMrvInsteadOfQpd ? data.MrvStream : data.QpdStream);
        }

        public static void ApplyModifications(ProductData data, bool useMrvInsteadOfQpd)
        {
            Rewind(useMrvInsteadOfQpd ? data.MrvStream : data.QpdStream);
        }

        public static string CreateSizeDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            Rewind(data.QpdStream);
            return ProductDataHandler.SaveDataToTempFolder(data);
        }

        public static string CreateFamilyDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            Rewind(data.QpdStream);
            return ProductDataHandler.SaveDataToTempFolder(data);
        }

        private static void Rewind(Stream stream)
        {
            if (stream != null && stream.CanSeek)
            {
                stream.Position = 0;
            }
        }
    }
}
