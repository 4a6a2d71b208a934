using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevDesignDataHandling
    {
        private Document document => m_rApp.ActiveUIDocument.Document;

        /// <summary>
        /// The project's insulation table follows the insulation types of the category: types
        /// missing from it are added when addMissing, rows of no type are removed when
        /// deleteFromTree.
        /// </summary>
        private unsafe bool designDataToTreeInsulations(CMrvProject* project, string subCategory, BuiltInCategory category,
            CMrvProject.designDataTableId a_designDataTableId, bool deleteFromTree, bool addMissing)
        {
            List<string> names = ElementIter.ElementTypes(document, category).Select(t => t.Name).ToList();
            syncNames(project, a_designDataTableId, names, deleteFromTree, addMissing);
            return true;
        }

        /// <summary>The project's sizing method table follows the types of the sizing method families.</summary>
        private unsafe bool designDataToTree(CMrvProject* project, List<FamilySymbol> revitFamilies, CMrvProject.designDataTableId a_designDataTableId, bool allowDelete)
        {
            syncNames(project, a_designDataTableId, revitFamilies.Select(f => f.Name).ToList(), allowDelete, true);
            return true;
        }

        /// <summary>
        /// The project's balancing method table takes the methods kept in the document for the
        /// discipline; a document that keeps none gets the project's methods.
        /// </summary>
        private unsafe bool balancingMethodDesignDataToProject(CMrvProject* project, CMrvProject.designDataTableId a_designDataTableId, mrvNetwork.disciplineId discipline, bool allowDelete)
        {
            List<(int id, string name, string description)> rows = project->designDataRows(a_designDataTableId);
            CRevBalancingMethods stored = CRevBalMethodStorageManager.readBalancingMethods(document, discipline);
            List<CRevBalancingMethod> methods = stored != null ? stored.methodList : new List<CRevBalancingMethod>();
            if (methods.Count == 0)
            {
                if (rows.Count == 0)
                    return true;
                return CRevBalMethodStorageManager.saveBalancingMethods(document, rows.Select(r => new CRevBalancingMethod(r.id, r.name, r.description)).ToList(), discipline);
            }
            syncRows(rows, methods.Select(m => (m.id, m.name, m.description)).ToList(), allowDelete);
            return true;
        }

        /// <summary>
        /// The project's gas type, fluid type or gas diversity table takes the items kept in the
        /// document; a document that keeps none gets the project's items.
        /// </summary>
        private unsafe bool designDataToProject(CMrvProject* project, CMrvProject.designDataTableId a_designDataTableId, bool allowDelete)
        {
            List<(int id, string name, string description)> rows = project->designDataRows(a_designDataTableId);
            List<IRevHexItem> items = readHexItems(a_designDataTableId);
            if (items.Count == 0)
            {
                if (rows.Count == 0)
                    return true;
                return saveHexItems(a_designDataTableId, rows.Select(r => createNewHexItem(a_designDataTableId, r.id, r.name, r.description)).Where(i => i != null).ToList());
            }
            syncRows(rows, items.Select(i => (i.id, i.name, i.description)).ToList(), allowDelete);
            return true;
        }

        /// <summary>The project's object state table follows the object states the document's elements carry.</summary>
        private unsafe bool designDataToProject2(CMrvProject* project, CMrvProject.designDataTableId a_designDataTableId, bool allowDelete)
        {
            HashSet<string> states = new HashSet<string>();
            foreach (Element e in new FilteredElementCollector(document).WhereElementIsNotElementType())
            {
                string state = null;
                if (CElementParameters.tryGetValue(e, CSharedParamId.OBJECT_STATUS, ref state) && !string.IsNullOrEmpty(state))
                    states.Add(state);
            }
            syncNames(project, a_designDataTableId, states.ToList(), allowDelete, true);
            return true;
        }

        private List<IRevHexItem> readHexItems(CMrvProject.designDataTableId table)
        {
            switch (table)
            {
                case CMrvProject.designDataTableId.pipeGasTypeDesignDataTable:
                    return CRevGasTypeStorageManager.readGasTypes(document);
                case CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable:
                    return CRevGasDivStorageManager.readGasDiversities(document);
                case CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable:
                    string xml = CRevStorageManagerUtils.readXmlData(document, CRevFluidTypeStorageManager.datastorageName());
                    return string.IsNullOrEmpty(xml) ? new List<IRevHexItem>() : CRevFluidTypes.getFluidTypes(xml).itemlist.Cast<IRevHexItem>().ToList();
                default:
                    return new List<IRevHexItem>();
            }
        }

        private bool saveHexItems(CMrvProject.designDataTableId table, List<IRevHexItem> items)
        {
            switch (table)
            {
                case CMrvProject.designDataTableId.pipeGasTypeDesignDataTable:
                    return CRevGasTypeStorageManager.saveGasTypes(document, items);
                case CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable:
                    return CRevGasDivStorageManager.saveGasDiversities(document, items);
                case CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable:
                    return CRevFluidTypeStorageManager.saveFluidTypes(document, items);
                default:
                    return false;
            }
        }

        /// <summary>Rows of the given ids take the given names and descriptions; new ones are added, others removed when allowDelete.</summary>
        private static void syncRows(List<(int id, string name, string description)> rows, List<(int id, string name, string description)> source, bool allowDelete)
        {
            if (allowDelete)
                rows.RemoveAll(r => !source.Any(s => s.id == r.id));
            foreach ((int id, string name, string description) s in source)
            {
                int index = rows.FindIndex(r => r.id == s.id);
                if (index >= 0)
                    rows[index] = s;
                else
                    rows.Add(s);
            }
        }

        /// <summary>The table's rows follow the names: missing names added (next free id) when addMissing, rows of other names removed when allowDelete.</summary>
        private static unsafe void syncNames(CMrvProject* project, CMrvProject.designDataTableId table, List<string> names, bool allowDelete, bool addMissing)
        {
            List<(int id, string name, string description)> rows = project->designDataRows(table);
            if (allowDelete)
                rows.RemoveAll(r => !names.Contains(r.name));
            if (!addMissing)
                return;
            foreach (string name in names)
            {
                if (rows.Any(r => r.name == name))
                    continue;
                int id = rows.Count == 0 ? 1 : rows.Max(r => r.id) + 1;
                rows.Add((id, name, string.Empty));
            }
        }
    }
}
