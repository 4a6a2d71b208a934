/*
 * Backs the dialog that configures schematic sheet creation. It covers three template choices
 * (title, feeder block and data block sheets), sheet numbering, sheet naming, and whether sheets
 * appear on the sheet list. The constructor spreads a SchematicSheetCreationSettings object across
 * child view models. Save copies the children's state back into that object and passes it to the
 * caller's save delegate. Load asks the load delegate for stored settings and pushes them into the
 * children. Storage happens entirely in the two delegates, keyed by settingName.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using Document = Autodesk.Revit.DB.Document;

namespace Welvidor.BelviLix.ViewModels
{
    public class CreateSchematicSheetVM : WindowVM
    {
        private Document document;
        private string settingName;
        private SchematicSheetCreationSettings settings;
        /// <summary>
        /// Both delegates receive the document and settingName. A false result from save shows a
        /// permission error, and a null result from load means nothing is stored yet.
        /// </summary>
        private Func<Document, SchematicSheetCreationSettings, string, bool> saveSettingsFunc;
        private Func<Document, string, SchematicSheetCreationSettings> loadSettingsFunc;

        public CreateSchematicSheetVM(Document doc, string headerName, string settingName, SchematicSheetCreationSettings settings,
            List<SimpleItemVM> titleBlocks, List<SimpleItemVM> feederBlockSheetTemplates, List<SimpleItemVM> DataBlocksSheetTemplates,
            Func<Document, SchematicSheetCreationSettings, string, bool> saveSettingsFunc, Func<Document, string, SchematicSheetCreationSettings> loadSettingsFunc)
        {
            this.document = doc;
            this.settingName = settingName;
            this.saveSettingsFunc = saveSettingsFunc;
            this.loadSettingsFunc = loadSettingsFunc;
            HeaderName = headerName;
            this.settings = settings;
            // Each TemplateSelectionVM sorts its template list and selects the stored template by
            // id, falling back to the first entry.
            TitleSheet = new TemplateSelectionVM(settings.TitleSheetTemplate, titleBlocks);
            FeederSheet = new TemplateSelectionVM(settings.FeederBlockSheetTemplate, feederBlockSheetTemplates);
            StandardSheet = new TemplateSelectionVM(settings.DataBlockSheetTemplate, DataBlocksSheetTemplates);
            SheetNumbering = new SheetNamingVM(settings.SheetNumbering, GetSheetNumberingOptions());
            SheetNaming = new SheetNamingVM(settings.SheetNaming, GetSheetNamingOptions());
            AppearSheetOnSheetList = settings.AppearOnSheetList;
            OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
            SaveSettingsClickedCmd = new RelayCommand(SaveSettingsClicked);
            LoadSettingsClickedCmd = new RelayCommand(LoadSettingsClicked);
        }

        public RelayCommand OkButtonClickedCmd { get; private set; }
        public RelayCommand SaveSettingsClickedCmd { get; private set; }
        public RelayCommand LoadSettingsClickedCmd { get; private set; }

        public string HeaderName
        {
            get => PropertyValue(() => HeaderName);
            set => SetPropertyValue(() => HeaderName, value);
        }

        [RestorableProperty(IsNested = true)]
        public TemplateSelectionVM TitleSheet
        {
            get => PropertyValue(() => TitleSheet);
            set => SetPropertyValue(() => TitleSheet, value);
        }

        [RestorableProperty(IsNested = true)]
        public TemplateSelectionVM FeederSheet
        {
            get => PropertyValue(() => FeederSheet);
            set => SetPropertyValue(() => FeederSheet, value);
        }

        [RestorableProperty(IsNested = true)]
        public TemplateSelectionVM StandardSheet
        {
            get => PropertyValue(() => StandardSheet);
            set => SetPropertyValue(() => StandardSheet, value);
        }

        [RestorableProperty(IsNested = true)]
        public SheetNamingVM SheetNumbering
        {
            get => PropertyValue(() => SheetNumbering);
            set => SetPropertyValue(() => SheetNumbering, value);
        }

        [RestorableProperty(IsNested = true)]
        public SheetNamingVM SheetNaming
        {
            get => PropertyValue(() => SheetNaming);
            set => SetPropertyValue(() => SheetNaming, value);
        }

        [RestorableProperty]
        public bool AppearSheetOnSheetList
        {
            get => PropertyValue(() => AppearSheetOnSheetList);
            set => SetPropertyValue(() => AppearSheetOnSheetList, value);
        }

        /// <summary>
        /// Once the window is loaded, each template choice is checked against its list, and a
        /// selection no longer present is replaced by the first template.
        /// </summary>
        public override void OnWindowLoaded()
        {
            TitleSheet.CheckSelectedTemplate();
            FeederSheet.CheckSelectedTemplate();
            StandardSheet.CheckSelectedTemplate();
            base.OnWindowLoaded();
        }

        /// <summary>
        /// Both option lists hold the same two entries. Each entry is labelled through a localized
        /// string with an English fallback and keyed by the same number used as the string id. The
        /// list is then sorted by SimpleItemVM's own ordering.
        /// </summary>
        private List<SimpleItemVM> GetSheetNumberingOptions()
        {
            List<SimpleItemVM> sheetNamingOptions = new List<SimpleItemVM>();
            sheetNamingOptions.Add(new SimpleItemVM(CRevString.localStr(74822, "Panel code"), 74822L));
            sheetNamingOptions.Add(new SimpleItemVM(CRevString.localStr(74823, "Page number"), 74823L));
            sheetNamingOptions.Sort();

            return sheetNamingOptions;
        }

        private List<SimpleItemVM> GetSheetNamingOptions()
        {
            List<SimpleItemVM> sheetNamingOptions = new List<SimpleItemVM>();
            sheetNamingOptions.Add(new SimpleItemVM(CRevString.localStr(74822, "Panel code"), 74822L));
            sheetNamingOptions.Add(new SimpleItemVM(CRevString.localStr(74823, "Page number"), 74823L));
            sheetNamingOptions.Sort();

            return sheetNamingOptions;
        }

        /// <summary>
        /// Occurs when the ok button is clicked.
        /// </summary>
        /// <param name="obj">Command parameter. Not used.</param>
        private void OkClicked(object obj)
        {
        }

        /// <summary>
        /// Verifies if the ok button click execution is possible.
        /// </summary>
        /// <param name="obj">Not used.</param>
        /// <returns>True if ok button click can be executed, otherwise false.</returns>
        private bool CanOkClickedExecute(object obj)
        {
            // When InUse is false, the command is always enabled. Otherwise every template row
            // must pass CheckValidity, at least one sheet type must be ticked, naming must not be
            // empty and numbering must give unique names. For example, ticking only the feeder
            // sheet while its list holds just the "-" placeholder fails the first test.
            if (!InUse)
            {
                return true;
            }

            if (!TitleSheet.CheckValidity() || !FeederSheet.CheckValidity() || !StandardSheet.CheckValidity())
            {
                return false;
            }

            if (!TitleSheet.IsSelected && !FeederSheet.IsSelected && !StandardSheet.IsSelected)
            {
                return false;
            }

            if (SheetNaming.IsEmpty())
            {
                return false;
            }

            return SheetNumbering.IsUniqueName();
        }

        /// <summary>
        /// The current settings object is overwritten in place before saving, so that instance
        /// reflects the dialog once a save has run.
        /// </summary>
        private void SaveSettingsClicked(object obj)
        {
            MapSelectionsToSettings();
            if (!saveSettingsFunc.Invoke(document, settings, settingName))
            {
                CRevUIUtils.errMsg(11040, "You don't have permission to edit this element");
            }
        }

        private void LoadSettingsClicked(object obj)
        {
            // A null result means no stored settings exist for settingName, and the dialog is left
            // unchanged.
            var loadingResult = loadSettingsFunc.Invoke(document, settingName);
            if (loadingResult == null)
            {
                CRevUIUtils.errMsg(74827, "Stored settings not found yet from the project. Please save the desired default settings first.");
                return;
            }

            Updateselection(loadingResult);
        }

        /// <summary>
        /// The loaded object becomes the current settings, so a later save writes into it rather
        /// than into the object given to the constructor.
        /// </summary>
        private void Updateselection(SchematicSheetCreationSettings settings)
        {
            this.settings = settings;
            TitleSheet.UpdateSelection(settings.TitleSheetTemplate);
            FeederSheet.UpdateSelection(settings.FeederBlockSheetTemplate);
            StandardSheet.UpdateSelection(settings.DataBlockSheetTemplate);
            SheetNumbering.UpdateSelection(settings.SheetNumbering);
            SheetNaming.UpdateSelection(settings.SheetNaming);
            AppearSheetOnSheetList = settings.AppearOnSheetList;
        }

        private void MapSelectionsToSettings()
        {
            if (settings == null)
            {
                return;
            }

            // Each child converts its state back into the stored form, with template ids stored as
            // strings.
            settings.TitleSheetTemplate = TitleSheet.MapValues();
            settings.FeederBlockSheetTemplate = FeederSheet.MapValues();
            settings.DataBlockSheetTemplate = StandardSheet.MapValues();
            settings.SheetNumbering = SheetNumbering.MapValues();
            settings.SheetNaming = SheetNaming.MapValues();
            settings.AppearOnSheetList = AppearSheetOnSheetList;
        }
    }
}
