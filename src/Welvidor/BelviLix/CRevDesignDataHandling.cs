/*
 * Makes sure the design data families needed for sizing exist in the active Revit document, and
 * feeds those families and other design datasets into a native project. The constructor stores the
 * UI application and then, in a fixed order, does the insulation transfers, the sizing family
 * lookups (loading a template family when none is found), the transfers into the tree and the
 * balancing-method and other dataset transfers. Most of the transfer methods live in other parts
 * of this partial class. A static helper maps design table IDs to data storage names, falling back
 * to the individual storage managers for gas, fluid, diversity and balancing data.
 */
namespace Welvidor.BelviLix
{

    public partial class CRevDesignDataHandling : global::System.IDisposable
    {

        private global::Autodesk.Revit.UI.UIApplication m_rApp;
        private global::Autodesk.Revit.DB.Element m_rElement;

        /**
         * Constructor.
         * @param rApp The application being used for exchanging data.
         * @param project The project which being initialized.
         */
        public unsafe CRevDesignDataHandling(
                                             global::CMrvProject* project, global::Autodesk.Revit.UI.UIApplication rApp,
                                             bool allowDelete)
        {
            // m_rApp has to be assigned before the check runs, because checkFamily reads the
            // active document through it.
            m_rApp = rApp;
            checkDesignDataFamilies(project, allowDelete);
        }

        private void releaseResources()
        {

        }

        #region "Public Functions"

        /**
        * Returns the data storage name for given design table ID.
        * By default the design table ID is handled as radiator type, but
        * other types are handled as well.
        * @param ddtId The design table ID.
        * @return The data storage name.
        */
        public static string dataStorageName(global::CMrvProject.designDataTableId ddtId)
        {
            // Starts as an empty string, so if the lookup below throws, the switch can still fill
            // the name in.
            string dsName = null;
            dsName = global::System.String.Empty;
            // CRevDesignDataStorage handles the main table IDs. For an ID it does not support, any
            // exception is swallowed and the fallback below decides the name.
            try
            {
                dsName = CRevDesignDataStorage.dataStorageName(ddtId);
            }

            // Unsupported designTableId, handled below in code.
            catch (global::System.Exception)
            {
            }

            // Checking for gastypes, fluid types, diversities, balancing methods
            if (global::System.String.IsNullOrEmpty(dsName))
                switch (ddtId)
                {
                    // Each fallback case asks the storage manager that owns that kind of data.
                    // Table IDs not listed keep whatever the first lookup left, which may be empty
                    // or null.
                    case global::CMrvProject.designDataTableId.pipeGasTypeDesignDataTable:
                        dsName = CRevGasTypeStorageManager.datastorageName();
                        break;
                    case global::CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable:
                        dsName = CRevFluidTypeStorageManager.datastorageName();
                        break;
                    case global::CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable:
                        dsName = CRevGasDivStorageManager.datastorageName();
                        break;
                    case global::CMrvProject.designDataTableId.ductBalancingDesignDataTable:
                        // Duct and pipe balancing share one manager and are told apart only by the
                        // discipline passed in. For example, ductBalancingDesignDataTable passes
                        // hvacDiscipline.
                        dsName = CRevBalMethodStorageManager.datastorageName(mrvNetwork.disciplineId.hvacDiscipline);
                        break;
                    case global::CMrvProject.designDataTableId.pipeBalancingDesignDataTable:
                        dsName = CRevBalMethodStorageManager.datastorageName(mrvNetwork.disciplineId.pipingDiscipline);
                        break;
                }

            return dsName;
        }
        #endregion

        #region "Private Functions"
        /// <summary>
        /// The result is true on every path that completes. The return values of the called
        /// transfer methods are not checked, and failures surface only as exceptions.
        /// </summary>
        private unsafe bool checkDesignDataFamilies(
                                                    global::CMrvProject* project, bool allowDelete)
        {
            bool returnValue = default;
            string catName = null;
            string ductsizingFamName = "BelviLix Duct Sizing Methods";
            string pipecatName = "Pipe";
            string pipesizingFamName = "BelviLix Heating Sizing Methods";
            string sewercatName = "Sewer";
            string sprinklersizingFamName = "BelviLix Sprinkler Sizing Methods";
            System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol> revitPipeFamilies = default;
            System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol> revitSewerFamilies = null;
            System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol> revitDuctFamilies = null;
            CRevThreadedProgressBar progressBar = null;

            returnValue = true;
            catName = "Duct";
            ductsizingFamName = "BelviLix Duct Sizing Methods";
            pipecatName = "Pipe";
            pipesizingFamName = "BelviLix Heating Sizing Methods";
            sewercatName = "Sewer";
            sprinklersizingFamName = "BelviLix Sprinkler Sizing Methods";
            revitPipeFamilies = new System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol>();
            revitSewerFamilies = new System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol>();
            revitDuctFamilies = new System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol>();


            // insulation is not available in design tables as parameter but in master families as nested family.
            // BelviLixs project has only insulation name, which is similar in Revit and BelviLix.
            designDataToTreeInsulations(
                                        project, catName, global::Autodesk.Revit.DB.BuiltInCategory.OST_DuctInsulations,
                                        global::CMrvProject.designDataTableId.ductNetworkDesignDataTable, allowDelete);
            // The pipe call passes true explicitly, the same value the five-argument overload
            // supplies for the duct call above. The sewer call passes false, yet it uses the pipe
            // insulation category as well.
            designDataToTreeInsulations(
                                        project, pipecatName, global::Autodesk.Revit.DB.BuiltInCategory.OST_PipeInsulations,
                                        global::CMrvProject.designDataTableId.pipeNetworkDesignDataTable, allowDelete, true);
            designDataToTreeInsulations(
                                        project, sewercatName, global::Autodesk.Revit.DB.BuiltInCategory.OST_PipeInsulations,
                                        global::CMrvProject.designDataTableId.sewerNetworkDesignDataTable, allowDelete, false);

            // The using block disposes the progress bar even when a lookup or transfer throws
            // partway through.
            using (progressBar = new CRevThreadedProgressBar())
            {
                // After start, step is called three times, once after each family lookup.
                progressBar.start(0, 2, 1, "", "", false);
                revitDuctFamilies = checkFamily(ductsizingFamName, global::Autodesk.Revit.DB.BuiltInCategory.OST_DuctAccessory);
                progressBar.step();
                revitPipeFamilies = checkFamily(pipesizingFamName, global::Autodesk.Revit.DB.BuiltInCategory.OST_PipeAccessory);
                progressBar.step();
                // The sewer list is filled from the sprinkler sizing family in the pipe accessory
                // category, and it is passed on as the sewer sizing table below.
                revitSewerFamilies = checkFamily(sprinklersizingFamName, global::Autodesk.Revit.DB.BuiltInCategory.OST_PipeAccessory);
                progressBar.step();
                designDataToTree(
                                 project, revitDuctFamilies, global::CMrvProject.designDataTableId.ductSizingDesignDataTable, allowDelete);
                designDataToTree(
                                 project, revitPipeFamilies, global::CMrvProject.designDataTableId.pipeSizingDesignDataTable, allowDelete);
                designDataToTree(
                                 project, revitSewerFamilies, global::CMrvProject.designDataTableId.sewerSizingDesignDataTable, allowDelete);
                balancingMethodDesignDataToProject(
                                                   project, global::CMrvProject.designDataTableId.pipeBalancingDesignDataTable,
                                                   mrvNetwork.disciplineId.pipingDiscipline, allowDelete);
                balancingMethodDesignDataToProject(
                                                   project, global::CMrvProject.designDataTableId.ductBalancingDesignDataTable,
                                                   mrvNetwork.disciplineId.hvacDiscipline, allowDelete);
                // Gas type, fluid type and gas diversity go through designDataToProject. The
                // object state table alone goes through designDataToProject2.
                designDataToProject(
                                    project, global::CMrvProject.designDataTableId.pipeGasTypeDesignDataTable, allowDelete);
                designDataToProject(
                                    project, global::CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable, allowDelete);
                designDataToProject(
                                    project, global::CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable, allowDelete);
                designDataToProject2(
                                     project, global::CMrvProject.designDataTableId.objectStateTable, allowDelete);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Forwards to the six-argument overload with true as the last argument.
        /// </summary>
        private unsafe bool designDataToTreeInsulations(
                                                        global::CMrvProject* project, string subCategory,
                                                        global::Autodesk.Revit.DB.BuiltInCategory category,
                                                        global::CMrvProject.designDataTableId a_designDataTableId,
                                                        bool deleteFromTree)
        {
            bool retValue = designDataToTreeInsulations(
                                                        project, subCategory, category, a_designDataTableId, deleteFromTree, true);
            return retValue;
        }

        /// <summary>
        /// Collects every family symbol in the category whose family name matches exactly. If there
        /// are none, it deletes any family with that name, loads the template family for the
        /// category, renames it and returns its symbol. The result can be empty if the load gives
        /// no family or no symbol.
        /// </summary>
        private unsafe System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol> checkFamily(
                                                                                                            string a_familyName, global::Autodesk.Revit.DB.BuiltInCategory a_revitCategory)
        {
            global::Autodesk.Revit.DB.FamilySymbol famGeneralDummy = null;
            string famDir = null;
            global::Autodesk.Revit.DB.FilteredElementCollector collector = null;
            System.Collections.Generic.IList<global::Autodesk.Revit.DB.Element> eFamSymbols = null;
            System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol> revitFamilies = null;
            int n;
            System.Collections.Generic.IList<global::Autodesk.Revit.DB.Element> revitFam2Symb = null;
            global::Autodesk.Revit.DB.Family famDummy = null;

            famGeneralDummy = null;
            collector = null;
            eFamSymbols = null;
            revitFamilies = null;
            revitFam2Symb = null;
            famDir = null;
            global::Autodesk.Revit.DB.IFamilyLoadOptions iFamilyLoadOpt = null;
            famDummy = null;
            famGeneralDummy = null;
            // Each collector works on the document that is active in the UI at the time of the
            // call, not on a stored document.
            collector = new global::Autodesk.Revit.DB.FilteredElementCollector(m_rApp.ActiveUIDocument.Document);
            collector.WherePasses(new global::Autodesk.Revit.DB.ElementCategoryFilter(a_revitCategory));
            // OfClass narrows the category filter down to family types, so the cast below always
            // receives a FamilySymbol.
            eFamSymbols = collector.OfClass(typeof(global::Autodesk.Revit.DB.FamilySymbol)).ToElements();
            revitFamilies = new System.Collections.Generic.List<global::Autodesk.Revit.DB.FamilySymbol>();
            for (int i = 0; i < eFamSymbols.Count; i++)
            {
                famGeneralDummy = (global::Autodesk.Revit.DB.FamilySymbol)eFamSymbols[i];
                if (famGeneralDummy.Family.Name.Equals(a_familyName))
                {
                    revitFamilies.Add(famGeneralDummy);
                }
            }
            // The fallback path runs only when the category held no symbol at all from the named
            // family.
            if (revitFamilies.Count == 0)
            {
                collector = new global::Autodesk.Revit.DB.FilteredElementCollector(m_rApp.ActiveUIDocument.Document);
                collector.WherePasses(new global::Autodesk.Revit.DB.ElementClassFilter(typeof(global::Autodesk.Revit.DB.Family)));
                revitFam2Symb = collector.ToElements();
                for (n = 0; n < revitFam2Symb.Count; n++)
                {
                    // Every Family element carrying the requested name is deleted before the
                    // template is loaded. Because no symbol was found, such a family has nothing
                    // in this category.
                    if (revitFam2Symb[n].Name.Equals(a_familyName))
                    {
                        m_rApp.ActiveUIDocument.Document.Delete(revitFam2Symb[n].Id);
                    }
                }

                // The base folder is the string built from Module1.bbga(). The template file path
                // is appended below.
                famDir = new string(global::Module1.bbga());

                // Creating default objects for the created mechanical families, which are
                // representing the BelviLix design datasets.

                if (a_revitCategory == global::Autodesk.Revit.DB.BuiltInCategory.OST_DuctAccessory)
                {
                    famDir = famDir + "\\Design\\BelviLix_design_data_ducts.rfa";
                }
                else if (a_revitCategory == global::Autodesk.Revit.DB.BuiltInCategory.OST_PipeAccessory)
                {
                    famDir = famDir + "\\Design\\BelviLix_design_data_pipes.rfa";
                }
                iFamilyLoadOpt = new Welvidor.RevitCommonUtils.AutomaticFamilyLoadOptions();
                // AutomaticFamilyLoadOptions is passed in as the load options. If the load
                // produces no family, famDummy stays null and the method returns an empty list.
                m_rApp.ActiveUIDocument.Document.LoadFamily(famDir, iFamilyLoadOpt, out famDummy);
                if (famDummy != null)
                {
                    // Renaming the loaded family to the requested name lets the first search
                    // succeed on a later call.
                    famDummy.Name = a_familyName;
                    famGeneralDummy = Welvidor.RevitAPI.Element.FamilyExtension.LookupSymbol(famDummy);
                    if (famGeneralDummy != null)
                    {
                        // The single symbol is renamed "Empty" and is the only entry returned on
                        // this path.
                        famGeneralDummy.Name = "Empty";
                        revitFamilies.Add(famGeneralDummy);
                    }
                }
            }
            global::System.GC.KeepAlive(this);
            return revitFamilies;
        }

        /// <summary>
        /// Builds the item type that matches a gas type, fluid type or gas diversity table. Any
        /// other table ID gives null, so callers must handle a null result.
        /// </summary>
        private IRevHexItem createNewHexItem(
                                             global::CMrvProject.designDataTableId a_designDataTableId, int id,
                                             string name, string descr)
        {
            IRevHexItem hexItem = null;
            hexItem = null;

            if (a_designDataTableId == global::CMrvProject.designDataTableId.pipeGasTypeDesignDataTable)
            {
                hexItem = new CRevGasType(id, name, descr);
            }
            else if (a_designDataTableId == global::CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable)
            {
                hexItem = new CRevFluidType(id, name, descr);
            }
            else if (a_designDataTableId == global::CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable)
            {
                hexItem = new CRevGasDiversity(id, name, descr);
            }

            return hexItem;
        }

        /// <summary>
        /// The release step is empty, so disposing only suppresses finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion

    }

}
