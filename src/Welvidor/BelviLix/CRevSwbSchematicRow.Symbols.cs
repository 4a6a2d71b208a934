using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicRow
    {
        /// <summary>The row parameters that the row's symbols may show.</summary>
        internal static readonly string[] sm_rowTextParameters = { "GN", "PD", "IC", "N1", "N2", "N3", "N4", "GV", "GI", "GF", "LN", "RL", "RC", "O1", "O2", "O3", "O4" };

        /// <summary>
        /// Copies the row's circuit data into its symbols: each symbol parameter named as a row
        /// parameter takes the row's value.
        /// </summary>
        public void updateSymbolsByRow()
        {
            foreach (Element symbol in this.symbolElements)
            {
                foreach (string name in sm_rowTextParameters)
                {
                    Parameter source = m_instance.LookupParameter(name);
                    Parameter target = symbol.LookupParameter(name);
                    if (source == null || target == null || target.IsReadOnly || source.StorageType != target.StorageType)
                        continue;
                    switch (source.StorageType)
                    {
                        case StorageType.String: target.Set(source.AsString() ?? string.Empty); break;
                        case StorageType.Double: target.Set(source.AsDouble()); break;
                        case StorageType.Integer: target.Set(source.AsInteger()); break;
                    }
                }
            }
        }

        /// <summary>
        /// Places the schematic symbol of the given id at the row's origin on its sheet (loading
        /// the symbol family when needed) and fills it from the row. With commit, the caller's
        /// transaction is committed after. False when the symbol cannot be had.
        /// </summary>
        public bool createSymbol(string symbolId, Transaction ta, bool commit)
        {
            Document doc = m_instance.Document;
            CRevSchematicInstallation installation = new CRevSchematicInstallation(new UIApplication(doc.Application));
            FamilySymbol symbol = null;
            string errorMessage = string.Empty;
            if (!installation.loadSymbolToProject(new UIDocument(doc), symbolId, ref symbol, false, ref errorMessage) || symbol == null)
                return false;

            if (!symbol.IsActive)
                symbol.Activate();
            doc.Create.NewFamilyInstance(m_origin, symbol, m_hostSheet);
            sm_symbolElementCache.Remove(m_instance.Id.GetValue());
            updateSymbolsByRow();

            if (commit && ta != null)
                ta.Commit();
            return true;
        }
    }
}
