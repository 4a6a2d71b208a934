/*
 * Builds the handler around the document with empty category, content-id and element-type
 * collections, which addFamily and initElements later fill without null checks.
 */
namespace Welvidor.BelviLix
{
    public partial class CRevVirtualProjectHandling
    {
        /// <summary>Empty collections for the document; no native project until one is read.</summary>
        public CRevVirtualProjectHandling(global::Autodesk.Revit.DB.Document doc)
        {
            m_doc = doc;
            m_categories = new System.Collections.Generic.Dictionary<global::Autodesk.Revit.DB.BuiltInCategory, int>();
            m_virtualDataContentIds = new System.Collections.Generic.List<VirtualDataContentId>();
            m_elementTypes = new System.Collections.Generic.List<global::Autodesk.Revit.DB.Element>();
            // Starts at None; addFamily later moves it to ReadCategories.
            m_state = VirtualProjectStates.None;
        }
    }
}
