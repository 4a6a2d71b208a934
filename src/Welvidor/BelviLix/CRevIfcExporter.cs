using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.InteropServices;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI;
using Welvidor.BelviLix.Interfaces;
using BelviLix.Clash.Interop;



namespace Welvidor.BelviLix
{
    /// <summary>
    /// Exports Revit elements to IFC.
    /// </summary>
    public partial class CRevIfcExporter : IDisposable
    {

        /// <summary>
        /// Reference to the Revit API document instance.
        /// </summary>
        private Document m_document;

        /// <summary>
        /// Worksets of the document
        /// </summary>
        private List<WorksetId> m_worksetIds = null;

        /// <summary>
        /// Revit application instance reference
        /// </summary>
        Application m_application;

        /// <summary>
        /// Elements to export
        /// </summary>
        ElementSet m_elements;

		/// <summary>
		/// project infromation pointer
		/// </summary>
		private unsafe CIfcProjectInformation* m_projectInfo = null;

        /// <summary>
        /// Releases the project information.
        /// </summary>
        private void releaseProjectInfo()
        {
			unsafe
            {
                CIfcProjectInformation* projectInfo = null;

                projectInfo = m_projectInfo;

                // Memory came from the COM task allocator, so it must be freed with FreeCoTaskMem;
                // a null pointer is skipped.
                if (projectInfo != null)
                {
                    Marshal.FreeCoTaskMem(new IntPtr(projectInfo));				
                    m_projectInfo = null;
                }
            }

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">true when called from Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only explicit Dispose frees the project info; there is no finalizer path, so an
            // undisposed exporter keeps the block.
            if (disposing)
            {
                releaseProjectInfo();
            }
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Executes export.
        /// </summary>
        public unsafe int doExport(CIfcExportConfiguration* conf, ElementSet elements)
        {
            int retVal = 0;

			// The element set is held only for the duration of the inner export and cleared
			// afterwards.
			m_elements = elements;

			retVal = doExport(conf, false);

			m_elements = null;

			return retVal;
        }

        /// <summary>
        /// Gets project infromation
        /// </summary>
        /// <param name="prInfo">result</param>
        public unsafe void getProjectInformation(CIfcProjectInformation* prInfo)
        {
			// Copies out of the held block into the caller's buffer; the caller owns prInfo.
			copy(prInfo, m_projectInfo);

			GC.KeepAlive(this);
        }

		/// <summary>
		/// Sets project infromation
		/// </summary>
		/// <param name="prInfo">project infromation to set</param>
		public unsafe void setProjectInformation(CIfcProjectInformation* prInfo)
		{
			// Copies into the held block, so m_projectInfo must already point to allocated memory.
			copy(m_projectInfo, prInfo);

			GC.KeepAlive(this);
		}


		public string ifcLogToString()
		{
			List<String> res = null;

			String s = null;

			String i = null;

			res = ifcLogToStringList();

			s = String.Empty;

			foreach (string logLine in res)
			{

				i = logLine;

				// Joins lines with a newline between them, none trailing; an empty line is treated
				// as if nothing had been written yet.
				if (s != String.Empty)
				{
					s += "\n";
				}

				s += i;
			}


			GC.KeepAlive(this);

			return s;
		}



        /// <summary>
        /// Gets information for level
        /// </summary>
        /// <param name="elem">element</param>
        /// <param name="allElemIds">List of ifc entities ids</param>
        /// <param name="storey">Storey information</param>
        /// <returns>Is successfull result</returns>
        private unsafe bool getElementStoreyInformation(Element elem, ISet<long> allElemIds, CStoreyInformation* storey)
        {
            Level lvl = null;

            lvl = CRevElementUtil.getLevel(new CRevElement(elem), allElemIds);

			GC.KeepAlive(this);

			return getLevelStoreyInformation(lvl, storey);
        }

        /// <summary>
        /// Maps the element and its sub components to the storey and registers the storey
        /// </summary>
        /// <param name="elem">element</param>
        /// <param name="storey">Storey information</param>
        /// <param name="viewStoreys">Storeys in use</param>
        /// <param name="elemStoreyMap">Element id to storey id map</param>
        /// <param name="exportNestedFamilyInstancesSeparately">Are nested family instances exported separately</param>
        private unsafe void addElement(Element elem, CStoreyInformation* storey, CStoreyInformationArray* viewStoreys, Dictionary<long, string> elemStoreyMap, bool exportNestedFamilyInstancesSeparately)
        {
            HashSet<long> subComponents = null;

            // Without separate nested export, assembly members go out with their assembly and get
            // no storey entry of their own.
            if (!exportNestedFamilyInstancesSeparately && CRevElement.cast(elem).assembly != null)
            {// exported as a part of assembly, not need to track
                GC.KeepAlive(this);
                return;
            }

			// First mapping wins: an element already assigned to a storey keeps that storey.
			if (!elemStoreyMap.ContainsKey(Welvidor.RevitAPI.Element.ElemId.GetValue(elem.Id)))
			{
				elemStoreyMap.Add(Welvidor.RevitAPI.Element.ElemId.GetValue(elem.Id), new string(CStoreyInformation.getStoreyId(storey)));
			}

            if (exportNestedFamilyInstancesSeparately)
            {
                // Dependent elements inherit this element's storey unless they already have one.
                subComponents = fetchElementSubComponents(elem);

                if (subComponents != null)
                {
                    foreach (long subIds in subComponents)
                    {
                        if (!elemStoreyMap.ContainsKey(subIds))
                        {
                            elemStoreyMap.Add(subIds, new string(CStoreyInformation.getStoreyId(storey)));

                        }
                    }
                }
            }

			// Each storey is registered once, however many elements point to it.
			if (CStoreyInformationArray.find(viewStoreys, storey) == null)
            {
                CStoreyInformationArray.push_back(viewStoreys, storey);
            }

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Fetch all dependent components of a rootElem
        /// </summary>
        /// <param name="elem">Root element</param>
        /// <returns>List of all dependent components ids</returns>
        private static HashSet<long> fetchElementSubComponents(Element elem)
        {
            HashSet<long> attachedComponentsErg = null;

            ElementId dependentId = null;

            ICollection<ElementId> dependentElems = null;

            Element dependent = null;

            // Passing null takes all dependents without filtering.
            dependentElems = elem.GetDependentElements(null);

            if (dependentElems == null || dependentElems.Count == 0)
            {
                return null;
            }				

            attachedComponentsErg = new HashSet<long>();

            foreach (ElementId currentId in dependentElems)
            {

                dependentId = currentId;

                dependent = elem.Document.GetElement(dependentId);

                // Ids already collected are skipped, which stops repeats and loops when dependents
                // refer back.
                if (dependent == null || attachedComponentsErg.Contains(Welvidor.RevitAPI.Element.ElemId.GetValue(dependentId)))
                {
                    continue;
                }				

                attachedComponentsErg.Add(Welvidor.RevitAPI.Element.ElemId.GetValue(dependentId));

                // Recursion gathers dependents of dependents into the same set, so the set holds
                // the whole tree under elem.
                collectSubComponents(dependent, attachedComponentsErg);
            }

            return (attachedComponentsErg);
        }

        /// <summary>
        /// Adds all dependent components of elem to collected, skipping ids already present
        /// </summary>
        /// <param name="elem">Element</param>
        /// <param name="collected">Ids gathered so far</param>
        private static void collectSubComponents(Element elem, HashSet<long> collected)
        {
            ICollection<ElementId> dependentElems = elem.GetDependentElements(null);

            if (dependentElems == null)
            {
                return;
            }

            foreach (ElementId currentId in dependentElems)
            {
                Element dependent = elem.Document.GetElement(currentId);

                if (dependent == null || !collected.Add(Welvidor.RevitAPI.Element.ElemId.GetValue(currentId)))
                {
                    continue;
                }

                collectSubComponents(dependent, collected);
            }
        }
    }

}
