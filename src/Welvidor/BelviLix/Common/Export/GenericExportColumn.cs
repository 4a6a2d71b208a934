/*
 * Read-only description of one export column: two header lines, written on consecutive header
 * rows, and a length that GenericExport scales into the column width.
 */
namespace Welvidor.BelviLix.Common.Export
{
    public class GenericExportColumn
    {
        public GenericExportColumn(string header1, string header2, int length)
        {
            HeaderName1 = header1;
            HeaderName2 = header2;
            Length = length;
        }

        public string HeaderName1 { get; private set; }
        public string HeaderName2 { get; private set; }
        public int Length { get; private set; }
    }
}
