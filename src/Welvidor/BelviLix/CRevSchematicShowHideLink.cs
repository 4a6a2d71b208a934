/*
 * Colours symbols in the active Revit view through two named parameter filters, one for linked and
 * one for unlinked elements, and can reset those filters to default graphics. ShowLinked and
 * ShowUnlinked hand a colour, a localized filter name and a flag to Linkage, while the helpers
 * below find or create the filter, set its projection line colour and reorder the view's filters.
 * A static OverrideGraphicSettings is shared by every instance: Hide stores a filter's overrides
 * in it, and SetFilterColor reads it to decide whether to write new overrides. Hide runs its own
 * transaction, but SetFilterColor and SortViewFilterOrder change the view without one, so a
 * transaction must already be open when they run.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicShowHideLink
    {
        #region Private Objects
        private UIDocument m_uiDocument;
        /// <summary>
        /// Static, so every instance reads and writes it; it stays null until Hide or
        /// SetFilterColor sets it.
        /// </summary>
        private static OverrideGraphicSettings overrideSettings=null;
        #endregion

        #region Constructor and destructor
        public CRevSchematicShowHideLink(UIDocument uiDocument)
        {
            m_uiDocument = uiDocument;
        }
        #endregion

        #region Public interface
        public bool Hide()
        {
            // The filter ids are read before the transaction starts; the loop below only changes
            // the overrides of these filters.
            ICollection<ElementId> getFilterElementIds = m_uiDocument.ActiveView.GetFilters();

            Transaction trans = new Transaction(m_uiDocument.Document, CRevString.localStr(72232, "Hide marked symbols"));
            try
            {
                trans.Start();

				foreach (ElementId id in getFilterElementIds)
				{
					// A filter counts as a match when its name contains either localized name, not
					// only when it is equal to it.
					string pfName = m_uiDocument.Document.GetElement(id).Name;
					//when hide, overrides setting will show default settings.
					if (pfName.Contains(CRevString.localStr(72230,"Show linked elements")) || pfName.Contains(CRevString.localStr(72236,"Show unlinked elements")))
					{
						//save the setting before hide in order to recovery
						overrideSettings = m_uiDocument.ActiveView.GetFilterOverrides(id);
						// If both filters match, overrideSettings keeps the overrides of whichever
						// filter the loop visits last.
						m_uiDocument.ActiveView.SetFilterOverrides(id, new OverrideGraphicSettings());
					}
				}
                
                trans.Commit();
                // GC.KeepAlive keeps this instance reachable until this point; every method here
                // ends with the same call.
                GC.KeepAlive(this);

                return true;
            }
            finally
            {
                // If an exception is thrown before Commit, it still propagates to the caller, and
                // the transaction is disposed here.
                trans.Dispose();
            }
        }
        /// <summary>
        /// Show linked elements in green color
        /// </summary>
        public bool ShowLinked()
        {
            Color color=null;
            color = new Color(0, 255, 0);
            // Green is 0,255,0 in RGB order; the flag passed here is true, and ShowUnlinked passes
            // false.
            bool result=Linkage(color,CRevString.localStr(72230,"Show linked elements"), true);
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Show unlinked elements in red color
        /// </summary>
        public bool ShowUnlinked()
        {
            Color color=null;
            color = new Color(255, 0, 0);
            bool result=Linkage(color,CRevString.localStr(72236,"Show unlinked elements"),false);
            GC.KeepAlive(this);
            return result;
        }
        #endregion

		#region Private Functions

		private ElementFilter CreateElementFilterAndFromFilterRules(IList<FilterRule> filterRules)
		{
			IList<ElementFilter> filters = null;
			filters = new List<ElementFilter>();
			foreach (FilterRule rule in filterRules)
			{
				// Each rule becomes its own ElementParameterFilter, so an element must satisfy
				// every rule to pass.
				filters.Add(new ElementParameterFilter(rule));
			}

			LogicalAndFilter result = new LogicalAndFilter(filters);
			GC.KeepAlive(this);
			return result;
		}
		private ElementFilter CreateElementFilterOrFromFilterRules(IList<FilterRule> filterRules)
		{
			IList<ElementFilter> filters = null;
			filters = new List<ElementFilter>();
			foreach (FilterRule rule in filterRules)
			{
				// Same as the AND builder, but an element passes if any one rule matches.
				filters.Add(new ElementParameterFilter(rule));
			}

			LogicalOrFilter result = new LogicalOrFilter(filters);
			GC.KeepAlive(this);
			return result;
		}

		private Autodesk.Revit.DB.Element ElementOnView()
		{
			FilteredElementCollector collect = null;
			collect = new FilteredElementCollector(m_uiDocument.Document, m_uiDocument.Document.ActiveView.Id);
			// Returns the first FamilyInstance visible in the active view, or null when the view
			// has none.
			Autodesk.Revit.DB.Element result = collect.OfClass(typeof(FamilyInstance)).FirstElement();
			GC.KeepAlive(this);
			return result;
		}
		private IList <Autodesk.Revit.DB.Element> GetParameterFilterElement()
		{
			FilteredElementCollector collect = null;
			IList<Autodesk.Revit.DB.Element> result = null;
			// This collector has no view argument, so it returns all parameter filters in the
			// document, used or not.
			collect = new FilteredElementCollector(m_uiDocument.Document);
			collect.OfClass(typeof(ParameterFilterElement));
			result = collect.ToElements();
			GC.KeepAlive(this);
			return result;
		}
		private IList <Autodesk.Revit.DB.Element> GetSelectionFilterElement()
		{
			FilteredElementCollector collect = null;
			IList<Autodesk.Revit.DB.Element> result = null;
			collect = new FilteredElementCollector(m_uiDocument.Document);
			collect.OfClass(typeof(SelectionFilterElement));
			result = collect.ToElements();
			GC.KeepAlive(this);
			return result;
		}

		//linked or unlinked filtering
		private ParameterFilterElement LinkFiltering(ICollection <ElementId> getFilterElementIds, String filterName, IList<ElementId> categories, out bool filterExist)
		{
			ParameterFilterElement pfe = null;
			filterExist = false;
			foreach (ElementId id in getFilterElementIds)
			{
				// Unlike Hide, this check needs an exact name match.
				if (m_uiDocument.Document.GetElement(id).Name == filterName)
				{
					filterExist = true;
				}
			}

			if (!filterExist)
			{
				// The new filter covers only the given categories; its rules are not set here.
				pfe = ParameterFilterElement.Create(m_uiDocument.Document, filterName, categories);
			}
			else
			{
				foreach (ElementId id in getFilterElementIds)
				{
					if (m_uiDocument.Document.GetElement(id).Name == filterName)
					{
						// If several filters share the name, the last one found is returned.
						pfe = (ParameterFilterElement)m_uiDocument.Document.GetElement(id);
					}
				}
			}
			GC.KeepAlive(this);
			return pfe;
		}
		private Boolean SetFilterColor(ElementId filterId, Boolean unlink, Color color)
		{
			if (!unlink)
			{
				// When unlink is true the filter is first removed and then added again; when it is
				// false it is only added.
				m_uiDocument.ActiveView.AddFilter(filterId);

			}//hide symbols may cause bug. remove, then re-add filters after show filters
			else
			{

				// Remove the filter from the View and add it again to remake the 'drawn' linking elements in the correct order

				m_uiDocument.ActiveView.RemoveFilter(filterId);
				m_uiDocument.ActiveView.AddFilter(filterId);
				 
			}

			if (overrideSettings == null)
			{
				//get default overrideSettings and update color setting
				overrideSettings = m_uiDocument.ActiveView.GetFilterOverrides(filterId);
				// The first time, the view's current overrides for this filter become the base,
				// and only the line colour changes.
				overrideSettings.SetProjectionLineColor(color);
				//enable overrideSettings
				m_uiDocument.ActiveView.SetFilterOverrides(filterId, overrideSettings);
			}
			else if (overrideSettings.ProjectionLineColor != color)
			{//if overrideSettings not null, update setting to reset the color.
				// Later calls reread this filter's overrides before setting the colour, so the
				// stored value of another filter is replaced. If the stored colour does not differ
				// from the one asked for, nothing is written.
				overrideSettings = m_uiDocument.ActiveView.GetFilterOverrides(filterId);
				overrideSettings.SetProjectionLineColor(color);
				//enable overrideSettings
				m_uiDocument.ActiveView.SetFilterOverrides(filterId, overrideSettings);
			}

			SortViewFilterOrder();

			return true;
		}

		private Boolean SortViewFilterOrder()
		{
			// Every filter's overrides, visibility and enabled state are saved before all filters
			// are removed, so they can be restored after the filters are added back.
			ICollection<ElementId> filters = m_uiDocument.ActiveView.GetFilters();
			
			IList<Autodesk.Revit.DB.Element> unfiltered = new List<Autodesk.Revit.DB.Element>();
			Dictionary<ElementId, OverrideGraphicSettings> filterOverrideSettings = new Dictionary<ElementId, OverrideGraphicSettings>();
			Dictionary<ElementId, Boolean> filterVisibilitySettings = new Dictionary<ElementId, Boolean>();
			Dictionary<ElementId, Boolean> filterIsEnabled = new Dictionary<ElementId, Boolean>();
			
			foreach (ElementId filter in filters)
			{
				filterOverrideSettings.Add(filter, m_uiDocument.ActiveView.GetFilterOverrides(filter));
				filterVisibilitySettings.Add(filter, m_uiDocument.ActiveView.GetFilterVisibility(filter));
				filterIsEnabled.Add(filter, m_uiDocument.ActiveView.GetIsFilterEnabled(filter));

				string filterName = m_uiDocument.Document.GetElement(filter).Name;
				if (filterName.Contains(CRevString.localStr(72230, "Show linked elements")) || filterName.Contains(CRevString.localStr(72236, "Show unlinked elements")))
				{
					unfiltered.Add(m_uiDocument.Document.GetElement(filter));
				}
				// The filter is removed here only after its name has been checked and its settings
				// saved.
				m_uiDocument.ActiveView.RemoveFilter(filter);
				
			}
			if (unfiltered != null)
			{
				foreach (Autodesk.Revit.DB.Element element in unfiltered)
				{
					m_uiDocument.ActiveView.AddFilter(element.Id);
					// The linked and unlinked filters go back first. Example: view order A,
					// Linked, B becomes Linked, A, B. For these two filters only the overrides are
					// set again.
					m_uiDocument.ActiveView.SetFilterOverrides(element.Id, filterOverrideSettings[element.Id]);

					// Dropping them from the collection stops the loop below from adding them a
					// second time.
					filters.Remove(element.Id);
				}
			}
			
			foreach (ElementId filter in filters)
			{
				m_uiDocument.ActiveView.AddFilter(filter);
				// Every other filter goes back in its original order, with its overrides,
				// visibility and enabled state restored.
				m_uiDocument.ActiveView.SetFilterOverrides(filter, filterOverrideSettings[filter]);
				m_uiDocument.ActiveView.SetFilterVisibility(filter, filterVisibilitySettings[filter]);
				m_uiDocument.ActiveView.SetIsFilterEnabled(filter, filterIsEnabled[filter]);
			}

			GC.KeepAlive(this);

			return true;
		}



		#endregion
	}
}
