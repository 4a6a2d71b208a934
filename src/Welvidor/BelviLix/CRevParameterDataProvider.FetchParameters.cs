/*
 * Collects Revit parameters from a document's elements and indexes them by an identifier that
 * paramId derives from each parameter. Every fetch path ends in addElements, which fills the
 * shared maps: identifier to parameter infos (one per element that has it), parameter id to
 * identifier, and element id to element. A set records the categories fetched so far. The lookup
 * members only read these maps, so an identifier returns nothing until a fetch has found it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterDataProvider
    {
        /// <summary>
        /// All maps start empty; nothing is read from the document until a fetch method runs.
        /// </summary>
        public CRevParameterDataProvider(Document document)
        {
            m_revDoc = CRevDocument.get(document);
            m_params = new Dictionary<string, List<CRevParameterInfo>>();
            m_paramIds = new Dictionary<long, string>();
            m_fetchedElems = new Dictionary<long, Element>();
            m_fetchedCats = new HashSet<BuiltInCategory>();
        }

        /// <summary>
        /// One parameter for each identifier fetched so far.
        /// </summary>
        public List<Parameter> parameters
        {
            // l[0] always exists, because addElements creates a list only right before adding an
            // info to it.
            get { return m_params.Values.Select(l => l[0].parameter).ToList(); }
        }

        public bool hasParametersOf(BuiltInCategory cat)
        {
            return m_fetchedCats.Contains(cat);
        }

        /// <summary>
        /// Reads the parameters of every element and element type of the category in the document;
        /// returns the identifiers found.
        /// </summary>
        public List<string> fetchParameters(BuiltInCategory cat)
        {
            m_fetchedCats.Add(cat);
            IList<Element> elems = new FilteredElementCollector(m_revDoc.document).OfCategory(cat).ToElements();
            return addElements(elems, cat);
        }

        public List<string> fetchParameters(List<BuiltInCategory> cats)
        {
            List<string> ids = new List<string>();
            if (cats == null)
                return ids;
            foreach (BuiltInCategory cat in cats)
                ids.AddRange(fetchParameters(cat).Where(id => !ids.Contains(id)));
            return ids;
        }

        public List<string> fetchAllParameters(IEnumerable<Element> elems)
        {
            List<string> ids = new List<string>();
            foreach (Element elem in elems)
                ids.AddRange(fetchAllParameters(elem).Where(id => !ids.Contains(id)));
            return ids;
        }

        public List<string> fetchAllParameters(Element elem)
        {
            // The category is marked as fetched although only this element is read, so
            // hasParametersOf reports it true afterwards.
            BuiltInCategory cat = (BuiltInCategory)Common.Element.ElementBase.CategoryOf64(elem);
            m_fetchedCats.Add(cat);
            return addElements(new[] { elem }, cat);
        }

        public Parameter parameterById(string identifier)
        {
            List<CRevParameterInfo> infos;
            return m_params.TryGetValue(identifier, out infos) ? infos[0].parameter : null;
        }

        /// <summary>
        /// The parameter under the identifier on each element that has it.
        /// </summary>
        public List<Parameter> parametersById(string identifier)
        {
            List<CRevParameterInfo> infos;
            return m_params.TryGetValue(identifier, out infos) ? infos.Select(i => i.parameter).ToList() : new List<Parameter>();
        }

        public List<Parameter> parametersById(IEnumerable<string> identifiers)
        {
            return identifiers.Select(parameterById).Where(p => p != null).ToList();
        }

        private List<string> addElements(IEnumerable<Element> elems, BuiltInCategory cat)
        {
            List<string> ids = new List<string>();
            foreach (Element elem in elems)
            {
                // The maps are only added to, never cleared: reading the same element again adds a
                // second info under each of its identifiers, while this element-id entry is
                // overwritten.
                m_fetchedElems[elem.Id.Value] = elem;
                foreach (Parameter p in elem.Parameters)
                {
                    string id = paramId(p);
                    // Parameters whose identifier is null or empty stay out of every map. Example:
                    // an element whose parameters yield "x" and "" returns ["x"] and adds one info
                    // under "x".
                    if (string.IsNullOrEmpty(id))
                        continue;
                    List<CRevParameterInfo> infos;
                    if (!m_params.TryGetValue(id, out infos))
                    {
                        infos = new List<CRevParameterInfo>();
                        m_params[id] = infos;
                    }
                    if (!ids.Contains(id))
                        ids.Add(id);
                    infos.Add(new CRevParameterInfo(p, cat, elem));
                    // A parameter id seen again maps to the latest identifier.
                    m_paramIds[p.Id.Value] = id;
                }
            }
            return ids;
        }
    }
}
