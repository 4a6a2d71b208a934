namespace Welvidor.BelviLix
{
    public partial class CRevString
    {
        /// <summary>
        /// Returns the localised text for the id from the add-in's string table (QBASE_ keys, as
        /// resourceStrByQbaseId reads them), or strDefault when the id is not above 0 or the table
        /// has no text for it.
        /// </summary>
        public static string localStr(int id, string strDefault)
        {
            if (id <= 0)
                return strDefault;
            string text = resourceStrByQbaseId(id);
            return string.IsNullOrEmpty(text) ? strDefault : text;
        }
    }
}
