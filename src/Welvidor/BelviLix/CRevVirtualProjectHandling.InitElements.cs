namespace Welvidor.BelviLix
{
    public partial class CRevVirtualProjectHandling
    {
        /// <summary>
        /// Sets the virtual project up for a partial network: the categories of the elements are
        /// added (each new one asks the project to be read again) and their element types kept.
        /// </summary>
        public void initElements(System.Collections.Generic.List<global::Autodesk.Revit.DB.Element> elements)
        {
            foreach (global::Autodesk.Revit.DB.Element elem in elements)
            {
                if (elem == null || elem.Category == null)
                    continue;
                addCategory((global::Autodesk.Revit.DB.BuiltInCategory)elem.Category.Id.IntegerValue);
                global::Autodesk.Revit.DB.Element type = elem.Document.GetElement(elem.GetTypeId());
                if (type != null && !m_elementTypes.Contains(type))
                    m_elementTypes.Add(type);
            }
        }
    }
}
