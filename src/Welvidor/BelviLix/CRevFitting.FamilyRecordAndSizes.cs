using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevFitting
    {
        /// <summary>
        /// Takes the fitting's family record from the project: its part class, product family,
        /// product code and the family named by its family file.
        /// </summary>
        public unsafe void fetchFamilyRecord(CMrvProject* prj)
        {
            fetchMrvData(prj, classification.partClassId, productFamilyId, productCode, System.IO.Path.GetFileNameWithoutExtension(rfa3dFileName ?? string.Empty));
        }

        /// <summary>
        /// Adds one line per size of the default size table: its cells separated by commas, as
        /// the header is.
        /// </summary>
        protected void getLookupTableForallSizes(List<string> sizeTableData)
        {
            for (int row = 0; row < m_defaultSizeTable.NumberOfRows; row++)
            {
                List<string> cells = new List<string>();
                for (int column = 0; column < m_defaultSizeTable.NumberOfColumns; column++)
                    cells.Add(m_defaultSizeTable.AsValueString(row, column));
                sizeTableData.Add(string.Join(",", cells) + "\n");
            }
        }
    }
}
