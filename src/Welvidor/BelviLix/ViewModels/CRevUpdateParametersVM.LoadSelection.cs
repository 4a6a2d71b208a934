using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevUpdateParametersVM
    {
        /// <summary>
        /// Checks the choices saved in the selection file, or in the in-memory string when no path
        /// is given. False when there is nothing to load; a file or string that does not read shows
        /// the selection error and leaves the choices as they are.
        /// </summary>
        public virtual bool LoadSelection(string selFilePath)
        {
            CRevUpdateParametersSelections sels = null;
            if (!string.IsNullOrEmpty(selFilePath))
                sels = SerializeXmlBase.FromXmlFile<CRevUpdateParametersSelections>(selFilePath);
            else if (!string.IsNullOrEmpty(m_selectionXml))
                sels = SerializeXmlBase.FromXmlString<CRevUpdateParametersSelections>(m_selectionXml);
            else
                return false;

            if (sels == null)
            {
                selectionsVm.ShowSaveError = true;
                selectionsVm.ShowSaveError = false;
                return false;
            }

            unCheckAllDisciplines(null);
            range = sels.range;
            setSelectedItems(sels.ventilationItems, ventilationUpdateChoices.Nodes);
            setSelectedItems(sels.pipingItems, pipingUpdateChoices.Nodes);
            setSelectedItems(sels.elecItems, electricalUpdateChoices.Nodes);
            setSelectedItems(sels.schematicItems, schematicsUpdateChoices.Nodes);
            return true;
        }
    }
}
