/*
 * Static helpers for a Revit document: setting the active workset, finding the level for an
 * elevation, turning ids into live elements, opening a native 2D symbol selection dialog, reading
 * a project folder override and building an array of parameter group ids. The helpers share no
 * state beyond the public setting key strings, and each one works only on its own arguments. The
 * level helpers go through the CRevDocument wrapper, which supplies both the Revit document and
 * its full list of levels.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public static partial class CRevDocumentUtil
    {
        /// <summary>
        /// Key strings for stored settings. They are public static fields rather than const, so any
        /// code can reassign them at run time.
        /// </summary>
        public static string IFC_STOREYS_SETTING = "IfcStoreysMapping";
        public static string IFC_PARAM_SETTING = "IfcParamMapping";
        public static string TAG_ON_PLACEMENT_SETTING = "tagOnPlacement";
        public static string MARKET_AREA_SETTING = "marketArea";
        public static string PARAMETER_MAPPING = "parameterMapping";

        /// <summary>
        /// Makes wsid the active workset of doc. The invalid workset id is ignored without error,
        /// and nothing happens when the document returns no workset table.
        /// </summary>
        public static void setActiveWorkset(Document doc, WorksetId wsid)
        {
            WorksetTable wt = null;

            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            if (wsid == null)
            {
                throw new ArgumentNullException("e");
            }

            // The invalid id names no real workset, so activation is skipped for it instead of
            // being passed to the workset table.
            if (WorksetId.InvalidWorksetId != wsid)
            {
                wt = doc.GetWorksetTable();

                if (wt != null)
                {
                    wt.SetActiveWorksetId(wsid);
                }
            }
        }

        /// <summary>
        /// Finds the level for elevation among all levels of the wrapped document, passing
        /// onlyStories through unchanged. A null wrapper throws ArgumentException, not
        /// ArgumentNullException.
        /// </summary>
        public static Level solveLevelOfElevation(CRevDocument rdoc, double elevation, bool onlyStories)
        {
            if (rdoc == null)
            {
                throw new System.ArgumentException("rdoc is null");
            }
            Level level = rdoc.document.SolveLevelOfElevation(rdoc.allLevels, elevation, onlyStories);
            return level;
        }

        /// <summary>
        /// Same lookup with onlyStories set to false, so the search is not limited in the way that
        /// flag would limit it.
        /// </summary>
        public static Level solveLevelOfElevation(CRevDocument rdoc, double elevation)
        {
            Level level = solveLevelOfElevation(rdoc, elevation, false);
            return level;
        }

        /// <summary>
        /// Resolves the ids in order and keeps only elements that exist and are valid. The result
        /// can be shorter than ids, an id repeated in ids puts its element in the result twice, and
        /// an empty list gives an empty list.
        /// </summary>
        public static List<Element> getElementsByIds(Document doc, List< ElementId> ids)
        {
            Element element = null;
            List < Element > elements = null;

            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }

            elements = new List<Element>();
            foreach (ElementId id in ids)
            {
                element = doc.GetElement(id);
                // GetElement gives null for an id that is not in the document; invalid objects are
                // dropped as well, so the caller receives only elements that can be used.
                if (element != null && element.IsValidObject == true)
                {
                    elements.Add(element);
                }
            }
            return elements;
        }

        /// <summary>
        /// Opens the native 2D symbol selection dialog, owned by hwndOwner, on the project dataset
        /// of the CRevDocument for doc, and returns the native result. smb, grpNmb and both flags
        /// are forwarded unchanged, together with a fixed 0 argument.
        /// </summary>
        public static unsafe bool select2dSymbol(
            Autodesk.Revit.DB.Document doc,
            HWND__* hwndOwner,
            CMcSymbolModel* smb,
            int grpNmb,
            bool showSelectNoneButton,
            bool saveSymbolToDataSet)
        {
            bool okPressed =
            NativeMethods.select2dSymbolDialog(
                CRevDocument.get(doc).datasetProject(),
                hwndOwner,
                smb,
                grpNmb,
                showSelectNoneButton,
                0,
                saveSymbolToDataSet);

            return okPressed;
        }

        /// <summary>
        /// Returns the folder for id only when the settings hold an item for it that is marked as a
        /// project override and has a non-empty path. Every other case, a missing item included,
        /// gives the empty string rather than null.
        /// </summary>
        private static string getProjectFolder(ConfFolderId id, CRevProjectFolderSettings folderSettings)
        {
            CRevProjectFolderItem projectFolderItem = null;
            string folderPath = null;

            projectFolderItem = folderSettings.itemById(id);
            if (projectFolderItem != null && projectFolderItem.isProjectOverride)
            {
                folderPath = projectFolderItem.folder;
                if (!string.IsNullOrEmpty(folderPath))
                {
                    return folderPath;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a new array of parameter group ids, looked up by name on each call and ending
        /// with the INVALID entry. Since every call creates its own array, a caller can change the
        /// result without affecting later calls.
        /// </summary>
        private static ForgeTypeId[] returnParameterGroups()
        {
            ForgeTypeId[] paramGroups = new ForgeTypeId[]
            {
                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ANALYTICAL_MODEL"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ANALYTICAL_ALIGNMENT"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ANALYSIS_RESULTS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_CONSTRAINTS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_CONSTRUCTION"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_DATA"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_GEOMETRY"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_DIVISION_GEOMETRY"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ELECTRICAL"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ELECTRICAL_ENGINEERING"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ELECTRICAL_CIRCUITING"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ELECTRICAL_LIGHTING"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ELECTRICAL_LOADS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ENERGY_ANALYSIS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_FIRE_PROTECTION"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_FORCES"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_GENERAL"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_GRAPHICS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_GREEN_BUILDING"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_IDENTITY_DATA"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_IFC"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_REBAR_SYSTEM_LAYERS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_MATERIALS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_MECHANICAL"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_MECHANICAL_AIRFLOW"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_MECHANICAL_LOADS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_ADSK_MODEL_PROPERTIES"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_MOMENTS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_OVERALL_LEGEND"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_PHASING"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_LIGHT_PHOTOMETRICS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_PLUMBING"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_PRIMARY_END"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_REBAR_ARRAY"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_RELEASES_MEMBER_FORCES"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_SECONDARY_END"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_SEGMENTS_FITTINGS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_COUPLER_ARRAY"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_SLAB_SHAPE_EDIT"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_STRUCTURAL"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_STRUCTURAL_ANALYSIS"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_TEXT"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_TITLE"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_VISIBILITY"),

                RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("INVALID"),
            };

            return paramGroups;
        }
    }
}
