namespace Welvidor.BelviLix
{
    public partial class CRevVirtualProjectHandling
    {
        /// <summary>
        /// Adds the family's types to the element types read into the virtual project: only the
        /// given symbol when one is named, otherwise every type of the family. With
        /// clearPrevious, types added earlier are dropped first.
        /// </summary>
        public void addFamily(global::Autodesk.Revit.DB.Family family, global::Autodesk.Revit.DB.FamilySymbol symbol, bool clearPrevious)
        {
            if (clearPrevious)
                m_elementTypes.Clear();

            if (symbol != null)
            {
                if (!m_elementTypes.Contains(symbol))
                    m_elementTypes.Add(symbol);
            }
            else
            {
                foreach (global::Autodesk.Revit.DB.ElementId id in family.GetFamilySymbolIds())
                {
                    global::Autodesk.Revit.DB.Element type = family.Document.GetElement(id);
                    if (type != null && !m_elementTypes.Contains(type))
                        m_elementTypes.Add(type);
                }
            }
            setState(VirtualProjectStates.ReadCategories);
        }
    }
}
