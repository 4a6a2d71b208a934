/*
 * Backs a window that picks Revit categories, parameters and levels for an Excel export, and keeps
 * those picks as a saved selection set. The constructor turns the document's categories and the
 * provider's parameters into list items. It adds three extra parameter entries when types are
 * selectable, and always adds one trailing excluded entry. loadSelections reads a set from a file
 * or from a static XML string and pushes it onto the items and settings; saveSelections writes the
 * result of selections() back the same way. m_changesDone and m_selfChange together track whether
 * the user changed anything, and ConfirmOnOK uses that state, plus checks on the target file, to
 * decide whether the dialog may close.
 */
#region Imports

using BelviLix.Plugins.Features1.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization.Selection;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

#endregion

namespace Welvidor.BelviLix.ViewModels
{
   /// <summary>
   /// MVVM view-model of CRevExcelExportMainView 
   /// </summary>
   [DefaultMember( "Item" )]
   public partial class CRevExcelExportMainVM : WindowVM, IConfirmOnExitVM
   {
      #region Fields

      private RelayCommand m_saveSelectionsCommand;
      private RelayCommand m_exportButtonCommand;
      private RelayCommand m_itemUpCommand;
      private RelayCommand m_itemDownCommand;
      private CRevExcelExportDialogData m_exportData;
      /// <summary>
      /// Category models keyed by numeric id; selections() looks up each selected category item's
      /// Id here, so every selected item must carry an id that is a key.
      /// </summary>
      private readonly Dictionary<long, CRevCategory> m_allCatModels;
      private List<SimpleItemVM> m_allCategories;
      private ObservableCollection<CRevParameterItemVM> m_allParameters;
      private CRevParameterDataProvider m_eDataProvider;
      /// <summary>
      /// Last export path that passed the checks in ConfirmOnOK; a second OK with the same path
      /// skips those checks.
      /// </summary>
      private string m_checkedPath;
      /// <summary>
      /// Set by the settings setters and the change handlers, cleared by loadSelections and
      /// saveSelections; it enables the save button and decides whether ConfirmOnOK saves.
      /// </summary>
      private bool m_changesDone;
      /// <summary>
      /// True only while loadSelections applies a loaded set, so the change handlers it triggers do
      /// not count as user changes.
      /// </summary>
      private bool m_selfChange;
      /// <summary>
      /// Static, so it is shared by all instances in the process; it holds the set whenever no
      /// selection file path is given, and loadSelections falls back to it.
      /// </summary>
      private static string sm_selectionXml;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructor.
      /// </summary>
      public CRevExcelExportMainVM( CRevExcelExportDialogData exportData )
      {
         m_exportData = exportData;
         m_allCatModels = CRevCategory.allCategories( exportData.document );
         // One list item per category model, carrying its name and its element id as a number;
         // later matching against saved ids uses that number.
         m_allCategories = new List<SimpleItemVM>();
         foreach ( var cat in m_allCatModels.Values )
            m_allCategories.Add( new SimpleItemVM( cat.name, ElemId.GetValue( cat.category.Id ) ) );

         m_eDataProvider = new CRevParameterDataProvider( exportData.document );

         m_allParameters = new ObservableCollection<CRevParameterItemVM>();
         foreach ( var param in m_eDataProvider.parameters )
            m_allParameters.Add( new CRevParameterItemVM( param, m_exportData.document ) );

         // count is read before the three adds, so all three extra entries get the same value, the
         // number of provider parameters: with 5 provider parameters each gets 5.
         if ( exportData.selectableTypes )
         {
             int count = m_allParameters.Count();
             m_allParameters.Add( new CRevParameterItemVM( CRevExcelExportNames.kEditableTypemarkPropName,
                                                                       CRevExcelExportNames.kEditableTypemarkPropName,
                                                                       CRevExcelExportNames.kEditableTypemarkPropNameRes,
                                                                       count,
                                                                       CRevParameterKind.EditableType
                                                                   ) );
             m_allParameters.Add( new CRevParameterItemVM( CRevExcelExportNames.kDescriptionPropName,
                                                                       CRevExcelExportNames.kDescriptionPropName,
                                                                       CRevExcelExportNames.kDescriptionPropNameRes,
                                                                       count,
                                                                       CRevParameterKind.Description
                                                                   ) );
             m_allParameters.Add( new CRevParameterItemVM( CRevExcelExportNames.kManufacturerPropName,
                                                                       CRevExcelExportNames.kManufacturerPropName,
                                                                       CRevExcelExportNames.kManufacturerPropNameRes,
                                                                       count,
                                                                       CRevParameterKind.Manufacturer
                                                                   ) );
         }

         // Added whether or not types are selectable; the value passed is Count + 1 at this point,
         // so 5 provider parameters plus the three extras give 9, and 6 without the extras.
         m_allParameters.Add( new CRevParameterItemVM( CRevExcelExportNames.kExcludedPropName,
                                                                    CRevExcelExportNames.kExcludedPropName,
                                                                    CRevExcelExportNames.kExcludedPropNameRes,
                                                                    m_allParameters.Count + 1,
                                                                    CRevParameterKind.Unknown, true
                                                                ) );

         // Called with no category once every item exists, so the full list including the extra
         // entries is adjusted; loadSelections later calls it once for each category whose state
         // it flips.
         CRevParameterItemTools.updateParameterList( m_allParameters, m_eDataProvider, null );
      }

      #endregion

      #region Properties

      public virtual CRevFilterListVM filterList
      {
         get { return PropertyValue<CRevFilterListVM>( "filterList" ); }
      }

      public virtual CRevFilterListVM paramFilterList
      {
         get { return PropertyValue<CRevFilterListVM>( "paramFilterList" ); }
      }

      public virtual CRevQuickSelectionListVM availCategoryList
      {
         get { return PropertyValue<CRevQuickSelectionListVM>( "availCategoryList" ); }
      }

      public virtual CRevQuickSelectionListVM selectedCategoryList
      {
         get { return PropertyValue<CRevQuickSelectionListVM>( "selectedCategoryList" ); }
      }

      public virtual CRevQuickSelectionListVM availParameterList
      {
         get { return PropertyValue<CRevQuickSelectionListVM>( "availParameterList" ); }
      }

      public virtual CRevQuickSelectionListVM selectedParameterList
      {
         get { return PropertyValue<CRevQuickSelectionListVM>( "selectedParameterList" ); }
      }

      [RestorableProperty]
      public virtual CRevBrowseEditAndButtonVM selSetFileLoad
      {
         get { return PropertyValue<CRevBrowseEditAndButtonVM>( "selSetFileLoad" ); }
         set { SetPropertyValue<CRevBrowseEditAndButtonVM>( "selSetFileLoad", value ); }
      }

      public virtual CRevBrowseEditAndButtonVM selSetFileSaveAs
      {
         get { return PropertyValue<CRevBrowseEditAndButtonVM>( "selSetFileSaveAs" ); }
         set { SetPropertyValue<CRevBrowseEditAndButtonVM>( "selSetFileSaveAs", value ); }
      }

      [RestorableProperty]
      public virtual CRevBrowseEditAndButtonVM exportFileBrowse
      {
         get { return PropertyValue<CRevBrowseEditAndButtonVM>( "exportFileBrowse" ); }
         set { SetPropertyValue<CRevBrowseEditAndButtonVM>( "exportFileBrowse", value ); }
      }

      public bool allToOneSheet
      {
         get { return PropertyValue<bool>( "allToOneSheet" ); }
         set
         {
            SetPropertyValue<bool>( "allToOneSheet", value );
            // Every write, including those made by loadSelections, marks the selections changed;
            // loadSelections clears the flag again at its end.
            m_changesDone = true;
         }
      }

      public bool doNotOverwriteData
      {
         get { return PropertyValue<bool>( "doNotOverwriteData" ); }
         set
         {
            SetPropertyValue<bool>( "doNotOverwriteData", value );
            m_changesDone = true;
         }
      }

      public int parameterRange
      {
         get { return PropertyValue<int>( "parameterRange" ); }
         set
         {
            SetPropertyValue<int>( "parameterRange", value );
            // The null check lets the range be set before a filter list exists.
            if ( filterList != null )
               filterList.refresh();
            m_changesDone = true;
         }
      }

      public virtual bool selectionRangeEnabled
      {
         get { return PropertyValue<bool>( "selectionRangeEnabled" ); }
         set { SetPropertyValue<bool>( "selectionRangeEnabled", value ); }
      }

      public virtual bool refreshTextFilter
      {
         get { return PropertyValue<bool>( "refreshTextFilter" ); }
         set { SetPropertyValue<bool>( "refreshTextFilter", value ); }
      }

      /// <summary>
      /// This class sets each of these flags only as a true-then-false pulse; the rise is the
      /// signal to the view.
      /// </summary>
      public virtual bool showFileUsedError
      {
         get { return PropertyValue<bool>( "showFileUsedError" ); }
         set { SetPropertyValue<bool>( "showFileUsedError", value ); }
      }

      public virtual bool showSaveSelError
      {
         get { return PropertyValue<bool>( "showSaveSelError" ); }
         set { SetPropertyValue<bool>( "showSaveSelError", value ); }
      }

      public virtual bool showFileExistsWarning
      {
         get { return PropertyValue<bool>( "showFileExistsWarning" ); }
         set { SetPropertyValue<bool>( "showFileExistsWarning", value ); }
      }

      public virtual bool showSelSaveWarning
      {
         get { return PropertyValue<bool>( "showSelSaveWarning" ); }
         set { SetPropertyValue<bool>( "showSelSaveWarning", value ); }
      }

      /// <summary>
      /// Read straight after a warning pulse, so an answer must be stored while the flag is raised;
      /// otherwise the previous answer is reused.
      /// </summary>
      public virtual MessageBoxResult warningResult
      {
         get { return PropertyValue<MessageBoxResult>( "warningResult" ); }
         set { SetPropertyValue<MessageBoxResult>( "warningResult", value ); }
      }

      public virtual CRevMultiSelListCollectionView<SimpleItemVM> levelItems
      {
         get { return PropertyValue<CRevMultiSelListCollectionView<SimpleItemVM>>( "levelItems" ); }
      }

      public virtual ListCollectionView numberFormat
      {
         get { return PropertyValue<ListCollectionView>( "numberFormat" ); }
      }

      public string selectedNumberFormat
      {
         get { return PropertyValue<string>( "selectedNumberFormat" ); }
         set
         {
            SetPropertyValue<string>( "selectedNumberFormat", value );
            m_changesDone = true;
         }
      }

      public RelayCommand saveSelectionsCommand
      {
         get { return m_saveSelectionsCommand; }
         set { m_saveSelectionsCommand = value; }
      }

      public RelayCommand exportButtonCommand
      {
         get { return m_exportButtonCommand; }
         set { m_exportButtonCommand = value; }
      }

      public RelayCommand itemUpCommand
      {
         get { return m_itemUpCommand; }
         set { m_itemUpCommand = value; }
      }

      public RelayCommand itemDownCommand
      {
         get { return m_itemDownCommand; }
         set { m_itemDownCommand = value; }
      }

      #endregion

      #region IConfirmOnExitVM

      public virtual bool ConfirmOnOK()
      {
         // True only when the window is in use, something changed and the selection path names an
         // existing file.
         if ( canSaveSelButtonCmdExecute( null ) )
         {
            showSelSaveWarning = true;
            showSelSaveWarning = false;
            // Cancel stops the close; Yes saves first and stops if saving fails; any other answer
            // closes without saving.
            if ( warningResult == MessageBoxResult.Cancel )
               return false;
            if ( warningResult == MessageBoxResult.Yes && !saveSelections() )
               return false;
         }
         else if ( m_changesDone )
         {
            // Changed, but the save button would be disabled: the set is saved without asking, to
            // the typed path if there is one or else to the shared string, and the result is
            // ignored.
            saveSelections();
         }

         string path = exportFileBrowse.TextField;
         // Any other path, including one edited after an earlier OK, goes through the file checks
         // again.
         if ( m_checkedPath != null && m_checkedPath == path )
            return true;

         bool cancel = false;
         // A path with no file behind it needs no checks.
         if ( File.Exists( path ) )
         {
            // A locked file cancels whatever doNotOverwriteData says.
            if ( CRevUtil.IsFileLocked( new FileInfo( path ) ) )
            {
               showFileUsedError = true;
               showFileUsedError = false;
               cancel = true;
            }
            else if ( !doNotOverwriteData )
            {
               // Asked only when existing data may be overwritten; only an explicit No cancels, so
               // any other stored answer proceeds.
               showFileExistsWarning = true;
               showFileExistsWarning = false;
               if ( warningResult == MessageBoxResult.No )
                  cancel = true;
            }
         }

         if ( cancel )
            return false;

         m_checkedPath = path;
         return true;
      }

      public virtual bool ConfirmOnCancel()
      {
         // Cancel always closes, with no prompts and no saving here.
         return true;
      }

      #endregion

      #region Interface

      /// <summary>
      /// Builds a new selections object from what the lists show now; it reads neither the
      /// selection file nor the shared string.
      /// </summary>
      public CRevExcelSelections selections()
      {
         var categories = new List<CRevCategory>();
         var parameters = new List<Tuple<string, string>>();
         var levels = new List<Tuple<string, string>>();

         // The dictionary indexer throws if an item's Id is not a key.
         foreach ( SimpleItemVM category in selectedCategoryList.Items )
            categories.Add( m_allCatModels[category.Id] );

         // Stored as (Text2, Text1); loadSelections matches saved ids against Text2, and the order
         // of the selected list becomes the saved order.
         foreach ( SimpleItemVM param in selectedParameterList.Items )
            parameters.Add( Tuple.Create( param.Text2, param.Text1 ) );

         // Levels are gathered only when the range is 3; for any other range the saved level list
         // is empty, so loading that set clears every level selection.
         if ( parameterRange == 3 )
         {
            foreach ( SimpleItemVM level in levelItems )
            {
               if ( level.IsSelected )
                  levels.Add( Tuple.Create( level.Id.ToString(), level.Text1 ) );
            }
         }

         var sel = new CRevExcelSelections();
         sel.fillCategories( categories );
         sel.fillParameters( parameters );
         sel.fillLevels( levels );
         sel.allToOneSheet = allToOneSheet;
         sel.targetPath = exportFileBrowse.TextField;
         sel.doNotOverwriteData = doNotOverwriteData;
         sel.numberFormat = selectedNumberFormat;
         sel.range = parameterRange;
         return sel;
      }

      #endregion

      #region Implementation

      /// <summary>
      /// For each given model, marks the first category item with the same id as active; models
      /// without a matching item are skipped.
      /// </summary>
      private void setPreselectedCategories( List<CRevCategory> categories )
      {
         foreach ( var category in categories )
         {
            foreach ( SimpleItemVM itemVM in m_allCategories )
            {
               if ( itemVM.Id == ElemId.GetValue( category.category.Id ) )
               {
                  itemVM.IsActive = true;
                  break;
               }
            }
         }
      }

      private void onSelectionLoadAccepted( object sender, EventArgs e )
      {
         // Ignored unless the window is in use.
         if (!InUse)
            return;
         loadSelections();
      }

      private void onSelectionSaveAsAccepted( object sender, EventArgs e )
      {
         if (!InUse)
            return;
         m_changesDone = true;
         // The save-as path becomes the load path, so this save, later saves and the save button's
         // file check all use it.
         selSetFileLoad.TextField = selSetFileSaveAs.BrowseResult;
         saveSelections();
      }

      private void onBrowseTextFieldModified( object sender, EventArgs e )
      {
         // Editing a bound browse field counts as a change to the selections.
         m_changesDone = true;
      }

      private void exportButtonCmdExecute( object dmy )
      {
      }

      private bool canExportButtonCmdExecute( object dmy )
      {
         // Export is enabled only while in use, with no validation message for the export path and
         // at least one active parameter.
         if (!InUse)
            return false;
         if (!string.IsNullOrEmpty(OnValidate(( "exportFileBrowse" ))))
            return false;
         return selectedParameters.Count > 0;
      }

      /// <summary>The parameters chosen for the export (active ones), in their column order.</summary>
      private List<CRevParameterItemVM> selectedParameters
      {
         // OrderBy is stable, so items with equal Priority, such as the three extra entries, keep
         // their order in the collection.
         get { return m_allParameters.Where( p => p.IsActive ).OrderBy( p => p.Priority ).ToList(); }
      }

      /// <summary>
      /// A parameter moved between the lists: both lists show it anew, and unless loading causes
      /// it, the selections count as changed.
      /// </summary>
      private void onParameterActivateChanged( object sender, EventArgs e )
      {
         if ( availParameterList != null && availParameterList.Items != null )
            availParameterList.Items.Refresh();
         if ( selectedParameterList != null && selectedParameterList.Items != null )
            selectedParameterList.Items.Refresh();
         if ( !m_selfChange )
            m_changesDone = true;
      }

      /// <summary>
      /// A level was picked or cleared; unless loading causes it, the selections count as changed.
      /// </summary>
      private void onLevelSelectionChanged( object sender, EventArgs e )
      {
         if ( m_selfChange )
            return;
         m_changesDone = true;
      }

      private void saveSelButtonCmdExecute( object dmy )
      {
         saveSelections();
      }

      private bool canSaveSelButtonCmdExecute( object dmy )
      {
         if (!InUse)
            return false;
         if ( !m_changesDone )
             return false;
          return isSelectionsFileValid();
      }

      private bool canItemUpDownButtonCmdExecute( object dmy )
      {
         if (!InUse)
            return false;
         // Moving needs a current item in the selected-parameter view; a missing view or no
         // current item disables both buttons.
         return ( selectedParameterList != null ) && ( selectedParameterList.Items != null ) && ( selectedParameterList.Items.CurrentItem != null );
      }

      private bool isSelectionsFileValid()
      {
         // Requires an existing file, not just a typed path, so a new file name leaves the save
         // button disabled.
         return ( selSetFileLoad != null ) && !string.IsNullOrEmpty( selSetFileLoad.TextField ) && File.Exists( selSetFileLoad.TextField );
      }

      private bool loadSelections()
      {
         CRevExcelSelections sel = null;

         // The file takes precedence over the shared string; with neither, nothing is changed and
         // false is returned.
         if ( isSelectionsFileValid() )
         {
             selections();
             sel = CRevSerializeXmlBase.fromXmlFile<CRevExcelSelections>( selSetFileLoad.TextField );
         }
         else if ( !string.IsNullOrEmpty(sm_selectionXml) )
         {
             selections();
             sel = CRevSerializeXmlBase.fromXmlString<CRevExcelSelections>( sm_selectionXml );
         }
         else
            return false;
            
         // A failed read is reported by pulsing the error flag, and nothing is applied.
         if ( sel == null )
         {
            showSaveSelError = true;
            showSaveSelError = false;
            return false;
         }
         // From here until the flag is cleared, the change handlers do not mark the selections
         // changed.
         m_selfChange = true;
         foreach ( var category in m_allCategories )
         {
            SelectionItem foundCategory = null;
            // Saved category ids are strings, so the numeric Id is compared through ToString.
            foreach ( SelectionItem selectionItem in sel.categories )
            {
               if ( selectionItem.Id.Equals( category.Id.ToString() ) )
               {
                  foundCategory = selectionItem;
                  break;
               }
            }

            // Categories already in the saved state are skipped, so updateParameterList runs only
            // for those that flip.
            if ( ( foundCategory != null ) && category.IsActive )
               continue;
            if ( ( foundCategory == null ) && !category.IsActive )
               continue;

            category.IsActive = ( foundCategory != null );
           CRevParameterItemTools.updateParameterList( m_allParameters, m_eDataProvider, category );
         }

         // Runs after the category loop, so it sets the final active state of every item then in
         // m_allParameters. Priority becomes the saved position: saved ids [A, B] give A priority
         // 0 and B priority 1. Saved ids without a matching item are ignored, and items without a
         // saved id stay inactive.
         foreach ( var param in m_allParameters )
         {
            param.IsActive = false;
            for ( int i = 0; i < sel.parameters.Count; ++i )
            {
               SelectionItem valParam = sel.parameters[i];
               if ( !valParam.Id.Equals( param.Text2 ) )
                  continue;
               param.IsActive = true;
               param.Priority = i;
               break;
            }
         }
         
         // Levels are matched by id string the same way, but only the selection is restored, not
         // any order.
         foreach ( SimpleItemVM level in levelItems )
         {
            level.IsSelected = false;
            for ( int i = 0; i < sel.levels.Count; ++i )
            {
               SelectionItem valLevel = sel.levels[i];
               if ( !valLevel.Id.Equals( level.Id.ToString() ) )
                  continue;
               level.IsSelected = true;
               break;
            }
         }

         // Cleared before the handler calls and setters below, so those mark changes; the flag is
         // reset at the end.
         m_selfChange = false;
         
         if ( availCategoryList != null && availCategoryList.Items != null )
            availCategoryList.Items.Refresh();

         if ( selectedCategoryList != null && selectedCategoryList.Items != null )
            selectedCategoryList.Items.Refresh();

         if ( availParameterList != null && availParameterList.Items != null )
            availParameterList.Items.Refresh();

         if ( selectedParameterList != null && selectedParameterList.Items != null )
            selectedParameterList.Items.Refresh();

         // Refreshes both parameter views once more and, with the guard now off, sets
         // m_changesDone.
         onParameterActivateChanged( null, null );

         paramFilterList.latestChanged = 0;
         paramFilterList.refresh();

         onLevelSelectionChanged( null, null );

         // Settings go through the property setters, so setting parameterRange also refreshes the
         // filter list.
         allToOneSheet = sel.allToOneSheet;
         doNotOverwriteData = sel.doNotOverwriteData;
         exportFileBrowse.TextField = sel.targetPath;
         selectedNumberFormat = sel.numberFormat;
         parameterRange = sel.range;

         ( sel as IDisposable )?.Dispose();

         // Undoes the change flag set by the handler calls and setters above, so a freshly loaded
         // set counts as unchanged.
         m_changesDone = false;

         return true;
      }

      private bool saveSelections()
      {
         CRevOperationResult success = null;

         // A non-empty load path is written even if no file exists there yet; otherwise the set
         // goes into the shared static string.
         if ( !string.IsNullOrEmpty( selSetFileLoad.TextField ) )
         {
            success = selections().saveToFile( selSetFileLoad.TextField );
			if ( !success.isOverallSuccess )
			{
			   showSaveSelError = true;
			   showSaveSelError = false;
			}
         }
         else
         {
             success = selections().saveToString(ref sm_selectionXml );
         }

         // Cleared even when saving failed, so after a failed save the save button stays disabled
         // until the next change.
         m_changesDone = false;

         return success.isOverallSuccess;
      }

      #endregion
   }
}
