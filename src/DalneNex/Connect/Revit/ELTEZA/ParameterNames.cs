/*
 * Names of the Revit parameters that ProductInstaller registers on products, paired with the
 * product field keys they receive.
 */
namespace DalneNex.Connect.Revit.ELTEZA
{
    public class ParameterNames
    {
        public const string ProductCode = "ELTEZA product";

        public const string ProductDetail = "ELTEZA firestop detail";

        public const string Volume = "ELTEZA product volume";

        public const string Length = "ELTEZA product length";

        public const string Area = "ELTEZA product area";

        public const string Amount = "ELTEZA product amount";
    }
}
