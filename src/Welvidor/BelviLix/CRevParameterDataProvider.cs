/*
 * Collects Revit parameters from the elements of supported categories and caches them, so callers
 * can list a category's parameters or look one up by identifier. A raw long category value is read
 * as a supported BuiltInCategory when it is one; otherwise it is treated as a partClassId and
 * expanded to its allowed categories. The cache dictionaries, the set of fetched categories and
 * the definitions-only flag are shared by every method here, and the reset and refetch methods
 * clear them together. Lookups fetch any missing category on demand before reading the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CQpd;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Data;
using Welvidor;
using Welvidor.BelviLix;
using Autodesk.Revit.DB;
using Autodesk.Revit;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Interfaces;


namespace Welvidor.BelviLix
{
    public partial class CRevParameterDataProvider : IRevProgressible, IProjectParameterProvider<Parameter>
    {
        private CRevDocument m_revDoc;
        private Dictionary<string, List<CRevParameterInfo>> m_params;
        private readonly Dictionary<long, string> m_paramIds;
        private readonly Dictionary<long, Element> m_fetchedElems;
        private readonly HashSet<BuiltInCategory> m_fetchedCats;
        /// <summary>
        /// When false, the parameterless refetchAllParameters does nothing and returns an empty
        /// list; reset and both refetch methods set it back to false.
        /// </summary>
        private bool m_defsOnly;
        public virtual event EventHandler<CRevProgressEventArgs> progressStepped;
        public virtual event EventHandler<CRevProgressEventArgs> progressEnded;
        public virtual event EventHandler<CRevProgressEventArgs> progressStarted;
        public virtual event EventHandler<CRevProgressEventArgs> progressReset;
        public CRevDocument targetDocument
        {
            get
            {
                return m_revDoc;
            }
        }

        /// <summary>
        /// Fetches either for entire supported category or a specific part class in supported categories. Filters data according to provided cat ID.
        /// </summary>
        /// <param name="cat"></param>
        /// <returns></returns>
        public List<string> fetchParameters(long cat)
        {
            // For example, a value that is a supported BuiltInCategory goes to the single-category
            // overload, while any other value is cast to partClassId and fetched as a list of
            // categories.
            if (CRevCategory.isCategorySupported((BuiltInCategory)cat))
            {
                return fetchParameters((BuiltInCategory)cat);
            }
            return fetchParameters(CRevCategory.allowedCategoriesByPartClass((partClassId)cat));
        }
        public List<string> refetchAllParameters(IEnumerable<Element> elems)
        {
            m_params.Clear();
            m_paramIds.Clear();
            m_fetchedElems.Clear();
            m_defsOnly = false;

            List<Element> valFetchableElems = new List<Element>();

            // Elements whose category was never fetched are dropped here, so a refetch cannot add
            // categories the provider did not already hold.
            foreach (Element _elem in elems)
            {
                // Check category support - if category has not been initially fetched
                // most likely the whole species is not fetched.
                if (m_fetchedCats.Contains((BuiltInCategory)Common.Element.ElementBase.CategoryOf64(_elem)))
                {
                    valFetchableElems.Add(_elem);
                }
            }
            // This must come after the filter loop, because the loop checks membership in this
            // set; clearing it first would drop every element.
            m_fetchedCats.Clear();


            return fetchAllParameters(valFetchableElems);
        }

        /// <summary>
        /// Refetches the previously fetched categories when only definitions have been fetched.
        /// </summary>
        public List<string> refetchAllParameters()
        {
            if (!m_defsOnly)
            {
                return new List<string>();
            }

            m_params.Clear();
            m_paramIds.Clear();
            m_fetchedElems.Clear();
            m_defsOnly = false;

            // The categories are copied out first because the set is cleared next, and passing the
            // set itself would leave nothing to fetch.
            List<BuiltInCategory> cats = new List<BuiltInCategory>();
            foreach (BuiltInCategory _c in m_fetchedCats)
            {
                cats.Add(_c);
            }
            m_fetchedCats.Clear();

            return fetchParameters(cats);
        }

        /// <summary>
        /// Sets provider as empty
        /// </summary>
        public void reset()
        {
            m_params.Clear();
            m_paramIds.Clear();
            m_fetchedElems.Clear();
            m_fetchedCats.Clear();
            m_defsOnly = false;
        }

        /// <summary>
        /// Builds the cache key in priority order: a shared parameter gives its GUID string; a
        /// built-in one gives its enum value as a decimal integer through the "D" format, not its
        /// name; anything else gives its definition name.
        /// </summary>
        public static string paramId(Parameter p)
        {
            if (p.IsShared)
            {
                return p.GUID.ToString();
            }
            else if (((InternalDefinition)p.Definition).BuiltInParameter != BuiltInParameter.INVALID)
            {
                return ((InternalDefinition)p.Definition).BuiltInParameter.ToString("D");
            }
            else
            {
                return p.Definition.Name;
            }
        }

        public virtual List<Parameter> ParametersByCategory(BuiltInCategory catId)
        {
            // Resolves the requested value to categories the same way fetchParameters does,
            // fetching each category not yet held, then gathers parameters from the element cache.
            List<BuiltInCategory> validCatIds = new List<BuiltInCategory>();

            if (CRevCategory.isCategorySupported(catId))
            {
                // Revit native category list captured.
                validCatIds.Add(catId);
                if (!hasParametersOf(catId))
                {
                    fetchParameters(catId); 
                }
            }
            else
            {
                List<BuiltInCategory> allowedCategories = CRevCategory.allowedCategoriesByPartClass((partClassId)catId);
                if (allowedCategories != null && allowedCategories.Count > 0)
                {
                    foreach (BuiltInCategory _c in allowedCategories)
                    {
                        validCatIds.Add(_c);
                        if (!hasParametersOf(_c))
                        {
                            fetchParameters(_c);
                        }
                    }
                }
            }


            List<Parameter> ret = new List<Parameter>();
            HashSet<string> usedIds = new HashSet<string>();

            // One parameter per typeID
            HashSet<ElementId> typeIds = new HashSet<ElementId>();

            // Every cached element is scanned, including elements of other categories, and the
            // category filter is applied per element further down.
            foreach (KeyValuePair<long, Element> e in m_fetchedElems)
            {
                // Only if typeId hasn't already been contained.
                ElementId _typeId = e.Value.GetTypeId();
                // Only the first element seen for each type id is used. Elements without a valid
                // type id are never skipped by this check.
                if (_typeId != null && _typeId != ElementId.InvalidElementId)
                {
                    if (!typeIds.Contains(_typeId))
                    {
                        typeIds.Add(_typeId);
                    }
                    else
                    {
                        // Type already taken into account.
                        continue;
                    }
                }
                // If element belongs to enabled categories

                if (validCatIds.Contains((BuiltInCategory)Common.Element.ElementBase.CategoryOf64(e.Value)))
                {
                    foreach (Parameter param in e.Value.Parameters)
                    {
                        string _id = paramId(param);
                        // If parameter already been fetched from other element, no need to add a new entry.
                        if (string.IsNullOrEmpty(_id) || usedIds.Contains(_id))
                        {
                            continue;
                        }

                        // All good.
                        ret.Add(param);
                        usedIds.Add(_id);
                    }
                }
            }

            return ret;

        }
        public virtual Parameter ParameterOfCategory(string identifier, BuiltInCategory catId)
        {
            // Category resolution matches ParametersByCategory, but here every resolved category
            // is fetched in a separate loop after the list is built.
            List<BuiltInCategory> validCatIds = new List<BuiltInCategory>();

            if (CRevCategory.isCategorySupported(catId))
            {
                validCatIds.Add(catId);
            }
            else
            {
                List<BuiltInCategory> allowedCategories = CRevCategory.allowedCategoriesByPartClass((partClassId)catId);
                if (allowedCategories != null && allowedCategories.Count > 0)
                {
                    foreach (BuiltInCategory _c in allowedCategories)
                    {
                        validCatIds.Add(_c);
                    }
                }
            }

            foreach (BuiltInCategory _c in validCatIds)
            {
                if (!hasParametersOf(_c))
                {
                    fetchParameters(_c);
                }
            }

            // Only the identifier is passed to the lookup. The category serves only to make sure
            // its parameters have been fetched first.
            return parameterById(identifier);
        }
    }
}
