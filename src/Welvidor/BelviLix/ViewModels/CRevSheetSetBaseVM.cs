/*
 * Abstract base view model for a Revit sheet-set dialog. It holds the sheet rows, builds one view
 * picker per sheet column, keeps each row's custom parameter items in step with the dialog's
 * parameter reference list, and checks sheet numbers. init stores the dialog data that every
 * lookup reads. createViewList must run before fetchSheetViews and createViews, because those two
 * read the id and view-type dictionaries it fills. View pickers raise selection events that are
 * handled by onViewChanged or onMultiCopyViewChanged, and Dispose unhooks those handlers from
 * every row's pickers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.GUI.Utility;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Unit;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Data;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Subclasses supply sheet validation, row removal and the column list; this base supplies the
	/// shared view, parameter and selection logic.
	/// </summary>
	abstract class CRevSheetSetBaseVM : VMBase, IDisposable
	{
		#region Public Properties

		/// <summary>
		/// Command for remove button clicked
		/// </summary>
		public RelayCommand removeItemButtonClickedCmd
		{
			get
			{
				return _removeItemButtonClickedCmd;
			}
			set
			{
				_removeItemButtonClickedCmd = value;
			}
		}
		RelayCommand _removeItemButtonClickedCmd = null;
	
		public List<CRevSheetInfoVM> sheetItems
		{
			get
			{
				return _sheetItems;
			}
			set
			{
				_sheetItems = value;
			}
		}	
		List<CRevSheetInfoVM> _sheetItems = null;
	
		/// <summary>
		/// Read by onSheetCurrentChanged, which does nothing while this is null.
		/// </summary>
		public ListCollectionView sheetItemsLcv
		{
			get
			{
				return _sheetItemsLcv;
			}
			set
			{
				_sheetItemsLcv = value;
			}
		}	
		ListCollectionView _sheetItemsLcv = null;
	
		public virtual ObservableCollection<DataGridColumn> columns
		{
			get
			{
				return PropertyValue<ObservableCollection<DataGridColumn>>("columns");
			}
			set
			{
				SetPropertyValue("columns", value);
			}
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Must be called before any method that reads m_sheetSetDialogData, such as
		/// createViewList, the parameter methods or isSheetInProject, since the field stays null
		/// until then.
		/// </summary>
		public virtual void init( CRevSheetSetDialogData data )
		{
			m_sheetSetDialogData = data;
		}

		/// <summary>
		/// The order matters. Stale items go first so they are not sorted. New items are added
		/// before sorting so they get their place. Values are filled last, and only into items
		/// whose value is still empty.
		/// </summary>
		public void refreshParameters()
		{
			// remove old parameter for all sheets
			removeParameters(sheetItems);
			
			// create new parameter for all sheests
			createNewParameters(sheetItems);
			
			// sort parameters
			sortParameters(sheetItems);
			
			// update parameter values
			updateParameters(sheetItems);
		}

		public abstract void validateSheets();
		
		public virtual void checkAllEditedSheets()
		{
		}

		protected abstract void removeItem( Object obj );
		
		protected abstract List<CRevSheetColumn> viewColumns();

		/// <summary>
		/// Returns a new list holding the rows whose IsSelected is set, in sheetItems order. The
		/// list is empty when no row is selected.
		/// </summary>
		public List<CRevSheetInfoVM> selectedSheets()
		{
			CRevSheetInfoVM sheet = null;
			List<CRevSheetInfoVM> selectedList = null;
			
			selectedList = new List<CRevSheetInfoVM>();
			
			foreach ( CRevSheetInfoVM iter in sheetItems )
			{
				sheet = iter;
				
				if ( !sheet.IsSelected )
				{
					continue;
				}
				
				selectedList.Add(sheet);
			}

			return selectedList;		
		}
		
		public bool hasFatalError
		{
			get
			{
				return _hasFatalError;
			}
			set
			{
				_hasFatalError = value;
			}
		}	
		bool _hasFatalError = false;
	
		/// <summary>
		/// Commits a pending new row first and then a pending cell edit, so neither is left open
		/// when the current row changes.
		/// </summary>
		public void onSheetCurrentChanged( Object sender, EventArgs e )
		{		
			if ( sheetItemsLcv != null )
			{			
				if ( sheetItemsLcv.IsAddingNew )
				{
					sheetItemsLcv.CommitNew();
				}
				
				if ( sheetItemsLcv.IsEditingItem )
				{
					sheetItemsLcv.CommitEdit();
				}			
			}
		}

		/// <summary>
		/// Sealed, so subclasses add their own cleanup by overriding Dispose(bool) instead.
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
		
		#region Protected Methods
		
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing )
			{
				releaseViewEvents();
			}
		}
		
		/// <summary>
		/// Builds one picker per column, in column order, with the picker's Id set to its position.
		/// When several columns share a name, the nth of them preselects the nth view of that
		/// column's view type on the current sheet. Example: columns named N, N and M, where both N
		/// columns are floor plans and the sheet has two floor plans. The second N column gets
		/// currentColumnNumber 2, viewCount reaches 2, and the sheet's second floor plan is
		/// selected.
		/// </summary>
		protected List<CRevFilteredListCollectionView<CRevViewItemVM>> createViews( bool isTemplate, bool isNewSheet, 
			List<CRevSheetColumn> columns, ObservableCollection<CRevViewItemVM> currentViewItems )
		{
			CRevSheetColumn column = null;
			CRevFilteredListCollectionView<CRevViewItemVM> viewItemLcv = null;
			List<CRevViewItemVM> viewItems = null;
			CRevViewItemVM selectedViewItem = null;
			List<CRevFilteredListCollectionView<CRevViewItemVM>> viewItemsLcv = null;
			int currentColumnNumber;
			Dictionary<string, int> columnCount = null;
			int viewCount;
			int realOrder;
		
			viewItemsLcv = new List<CRevFilteredListCollectionView<CRevViewItemVM>>();
		
			// Create default "None" item
			CRevViewItemVM noneViewItemVM = new CRevViewItemVM("-", -1);
			
			// Create column counts for sheet view items
			columnCount = new Dictionary<String, int>();
	
			realOrder = 0;
			
			foreach ( CRevSheetColumn iter in columns )
			{
				column = iter;

				// Get by same name column count
				currentColumnNumber = 1;
			
				// Counts how many columns with this name have been seen so far, including this
				// one, giving the 1-based occurrence number of this column.
				if ( !columnCount.ContainsKey(column.name) )
				{
					columnCount.Add(column.name, currentColumnNumber);
				}
				else
				{
					currentColumnNumber = columnCount[column.name];
				
					currentColumnNumber = currentColumnNumber + 1;
				
					columnCount[column.name] = currentColumnNumber;
				}
			
				viewCount = 0;
			
				selectedViewItem = null;
			
				// Get viewType specific viewItems from sheet viewItems
				foreach ( CRevViewItemVM currentViewItem in currentViewItems )
				{				
					// Only views of the column's type count toward viewCount. So a selection is
					// made only when the sheet has at least currentColumnNumber views of that
					// type.
					if ( column.viewType != currentViewItem.view.ViewType )
					{
						continue;
					}
				
					viewCount = viewCount + 1;
				
					if ( currentColumnNumber == viewCount )
					{
						selectedViewItem = currentViewItem;
					}
				}
				
				// The list stays empty unless the sheet has an nth view of this type. When it
				// does, a template column gets only that view, while other columns get every
				// project view of the type from createViewList.
				viewItems = null;
				
				// if new sheet in project, copy current sheet view items to new
				if ( viewCount >= currentColumnNumber )
				{
					if ( isTemplate )
					{				
						viewItems = new List<CRevViewItemVM>();
						viewItems.Add(selectedViewItem);
					}
					else
					{
						if ( m_viewItemsByViewType != null && m_viewItemsByViewType.ContainsKey(column.viewType) )
						{
							viewItems = m_viewItemsByViewType[column.viewType];
						}
					}
				}
			
				// make sure view list exists
				if ( viewItems == null )
				{
					viewItems = new List<CRevViewItemVM>();
				}
				
				// Schedule, panel schedule and legend columns, like template columns, build their
				// picker with the false flag and use the multi-copy handler.
				bool multiCopyViewSelection = false;
				
				// schedule, panelschedules and legend lists can contains multiple selected items when more than one sheets are copied
				if ( column.viewType == ViewType.Schedule
					|| column.viewType == ViewType.PanelSchedule
					|| column.viewType == ViewType.Legend )
				{				
					multiCopyViewSelection = true;			
				}
		
				// Create CollectionView for ViewItemVM
				viewItemLcv = null;
			
				if ( isTemplate || multiCopyViewSelection )
				{
					viewItemLcv = new CRevFilteredListCollectionView<CRevViewItemVM>(false, viewItems);
				}
				else
				{
					viewItemLcv = new CRevFilteredListCollectionView<CRevViewItemVM>(true, viewItems);
				}

				// onMultiCopyViewChanged uses this Id to find the same column on other selected
				// sheets.
				viewItemLcv.Id = realOrder;

				// A column with no views gets neither a current item nor a selection handler, so
				// releaseViewEvents finds nothing attached to it.
				if ( viewItems.Count > 0 )
				{
					// New sheets start on the first list item, unless the sheet's own view for
					// this column is a legend or is missing. In those cases the picker moves to
					// the sheet's own view, if there is one.
					if ( isNewSheet &&
						selectedViewItem != null && selectedViewItem.view != null && selectedViewItem.view.ViewType != ViewType.Legend )
					{
						viewItemLcv.MoveCurrentToFirst();
					}
					else
					{
						if ( selectedViewItem != null )
						{
							viewItemLcv.MoveCurrentTo(selectedViewItem);
						}					
					}
				
					if ( multiCopyViewSelection )
					{
						viewItemLcv.ItemSelected += onMultiCopyViewChanged;
					}
					else
					{
						viewItemLcv.ItemSelected += onViewChanged;
					}
				}
			
				// Add CollectionView to column order list
				viewItemsLcv.Add(viewItemLcv);
		
				// Increment realOrder
				realOrder++;
			}
		
			return viewItemsLcv;
		}
	
		protected bool isViewInSheet( View view )
		{
			return m_sheetSetDialogData.isViewInSheet(view);
		}
		
		/// <summary>
		/// Returns false if any row, the checked one included, has an empty number or name. It also
		/// returns false if another row has the same number ignoring case, so "a101" and "A101"
		/// clash. The row itself is skipped with Equals, so it never clashes with its own number.
		/// </summary>
		protected bool isSheetValid( CRevSheetInfoVM validatedSheet )
		{
			CRevSheetInfoVM iter = null;
			
			foreach ( CRevSheetInfoVM sheetVM in sheetItems )
			{
				iter = sheetVM;
				
				if ( String.IsNullOrEmpty(iter.sheetNumber) )
				{
					return false;
				}

				if ( String.IsNullOrEmpty(iter.sheetName) )
				{
					return false;
				}
				
				if ( iter.Equals(validatedSheet) )
				{
					continue;
				}
				
				if ( iter.sheetNumber.Equals(validatedSheet.sheetNumber, StringComparison.OrdinalIgnoreCase) )
				{
					return false;
				}
			}
		
			return true;
		}
	
		/// <summary>
		/// Compares against every sheet already in the project, ignoring case. A row for an
		/// existing sheet therefore matches its own number.
		/// </summary>
		protected bool isSheetInProject( CRevSheetInfoVM validatedSheet )
		{
			ViewSheet iter = null;
			
			foreach ( ViewSheet sheetVM in m_sheetSetDialogData.sheets )
			{
				iter = sheetVM;

				if ( iter.SheetNumber.Equals(validatedSheet.sheetNumber, StringComparison.OrdinalIgnoreCase) )
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Clears the list before filling it, so the result holds only this sheet's views. Placed
		/// views come first, then schedules, then panel schedules. Items missing from
		/// m_viewItemsDict are skipped. sheetColumns builds columns in this same order.
		/// </summary>
		/// <summary>
		/// One item per project view, found by id and grouped by view type for the view columns.
		/// </summary>
		protected void createViewList()
		{
			// Each call replaces both dictionaries. A repeated view id overwrites the earlier
			// entry in m_viewItemsDict, though the view is still added to its type list.
			m_viewItemsDict = new Dictionary<long, CRevViewItemVM>();
			m_viewItemsByViewType = new Dictionary<ViewType, List<CRevViewItemVM>>();

			foreach ( View view in m_sheetSetDialogData.views )
			{
				CRevViewItemVM viewItem = new CRevViewItemVM(view);
				m_viewItemsDict[ElemId.GetValue(view.Id)] = viewItem;

				if ( !m_viewItemsByViewType.ContainsKey(view.ViewType) )
				{
					m_viewItemsByViewType[view.ViewType] = new List<CRevViewItemVM>();
				}
				m_viewItemsByViewType[view.ViewType].Add(viewItem);
			}
		}

		/// <summary>
		/// Lookups go through m_viewItemsDict, so views left out of the dialog's view list never
		/// appear. A placed view or schedule found twice is added twice.
		/// </summary>
		protected void fetchSheetViews( ViewSheet sheet, ObservableCollection<CRevViewItemVM> sheetViewItems )
		{
			IEnumerator<ElementId> enumerator = null;
			CRevViewItemVM viewItem;
			PanelScheduleSheetInstance panelSchedule;
			CRevViewItemVM panelScheduleViewItem;
			ScheduleSheetInstance schedule;
			CRevViewItemVM scheduleViewItem;
			ElementId viewId = null;
			scheduleViewItem = null;
			Element scheduleViewElement;
			Element scheduleElement = null;
			schedule = null;
			panelScheduleViewItem = null;
			Element panelScheduleElement;
			panelSchedule = null;
			viewItem = null;
			
			sheetViewItems.Clear();
			
			enumerator = sheet.GetAllPlacedViews().GetEnumerator();
	
			while ( enumerator.MoveNext() )
			{
				viewId = enumerator.Current;
				
				if ( !m_viewItemsDict.ContainsKey(ElemId.GetValue(viewId)) )
				{
					continue;
				}
				
				scheduleViewItem = m_viewItemsDict[ElemId.GetValue(viewId)];

				if ( scheduleViewItem != null )
				{
					sheetViewItems.Add(scheduleViewItem);
				}
			}
		
			// schedules on sheet
			foreach ( Element scheduleIter in m_sheetSetDialogData.schedulesBySheet(sheet) )
			{
				scheduleElement = scheduleIter;
				
				// The cast throws if schedulesBySheet returns an element that is not a
				// ScheduleSheetInstance. The same holds for the panel schedule cast below.
				schedule = (ScheduleSheetInstance)scheduleElement;
				
				if ( !m_viewItemsDict.ContainsKey(ElemId.GetValue(schedule.ScheduleId)) )
				{
					continue;
				}
				
				scheduleViewItem = m_viewItemsDict[ElemId.GetValue(schedule.ScheduleId)];

				if ( scheduleViewItem != null )
				{
					sheetViewItems.Add(scheduleViewItem);
				}
			}
		
			//panel schedules on sheet
			foreach ( Element panelScheduleIter in m_sheetSetDialogData.panelSchedulesBySheet(sheet) )
			{
				panelScheduleElement = panelScheduleIter;
				
				panelSchedule = (PanelScheduleSheetInstance)panelScheduleElement;
				
				if ( !m_viewItemsDict.ContainsKey(ElemId.GetValue(panelSchedule.ScheduleId)) )
				{
					continue;
				}
				
				panelScheduleViewItem = m_viewItemsDict[ElemId.GetValue(panelSchedule.ScheduleId)];

				if ( panelScheduleViewItem != null )
				{
					sheetViewItems.Add(panelScheduleViewItem);
				}
			}
		}
		
		/// <summary>
		/// Update sheets custom parameters
		/// </summary>		
		protected void updateParameters( CRevSheetInfoVM sheetInfo )
		{
			CRevSheetManagerParameterItemVM itemVM = null;
			CParameter param;
			SheetManagerParameterReference parameterData = null;
			itemVM = null;
			param = null;
			String valueStr = null;
			
			foreach ( Object refIter in m_sheetSetDialogData.parametersReference )
			{
				parameterData = (SheetManagerParameterReference)refIter;
								
				// Values are filled from the sheet only when the reference is marked to auto copy,
				// or when the row is disabled or editable.
				if ( !parameterData.AutoCopyParameterValue && !sheetInfo.isDisabledRow && !sheetInfo.isEditableRow )
				{
					continue;
				}
				
				itemVM = sheetInfo.findParameter(parameterData);
				
				if ( itemVM == null )
				{
					continue;
				}
				
				// An item that already has a value is left alone, so text typed by the user or
				// filled earlier is not overwritten.
				if ( !String.IsNullOrEmpty(itemVM.value) )
				{
					continue;
				}
				
				param = CElementParameters.parameter(parameterData.ParameterReference, sheetInfo.sheet);
				
				if ( param != null )
				{
					// The stored value is turned into a string in Revit UI units, which is the
					// form shown to the user.
					valueStr = CRevUtil.parameterValueToString(param.parameter, UnitConversionMethod.ConvertToRevitUiUnits);
					
					itemVM.value = valueStr;
					
					// For YesNo parameters the checkbox follows the string form: "1" checks it,
					// and any other value, empty included, clears it.
					if ( ForgeCalls.Definition_ParameterType(param.parameter.Definition) == FParameterType.GetId("YesNo") )
					{
						if ( valueStr == "1" )
						{
							itemVM.isChecked = true;						
						}
						else
						{
							itemVM.isChecked = false;
						}
					}
					
					// Only reached when the sheet has the parameter. Items without one keep an
					// empty value and are not saved here.
					itemVM.saveCurrentValue();
				}
			}
		}

		/// <summary>
		/// Update sheets custom parameters
		/// </summary>
		protected void updateParameters( List<CRevSheetInfoVM> sheetsInfo )
		{
			CRevSheetInfoVM sheetInfo = null;
			
			foreach ( CRevSheetInfoVM sheetIter in sheetsInfo )
			{
				sheetInfo = sheetIter;
			
				updateParameters(sheetInfo);
			}
		}

		/// <summary>
		/// Drops any item whose Model no longer matches a reference by IdentifierString. Items with
		/// a null Model are always kept. Removal happens in a second pass because changing the
		/// collection while enumerating it throws.
		/// </summary>
		protected void removeParameters( List<CRevSheetInfoVM> sheetsInfo )
		{
			CRevSheetManagerParameterItemVM itemVM = null;
			CRevSheetInfoVM sheetInfo = null;
			
			// parameters added to VM
			CRevSheetManagerParameterItemVM removeParameter = null;
			List<CRevSheetManagerParameterItemVM> removeParameters = null;
			removeParameters = new List<CRevSheetManagerParameterItemVM>();

			// parameters found from template
			IEnumerator<CRevSheetManagerParameterItemVM> parameterEnumerator = null;
			SheetManagerParameterReference parameterRef = null;
			SheetManagerParameterReference foundRef = null;
			
			foreach ( CRevSheetInfoVM sheetIter in sheetsInfo )
			{
				sheetInfo = sheetIter;
				
				removeParameters.Clear();
				
				parameterEnumerator = sheetInfo.parameters.GetEnumerator();
			
				while ( parameterEnumerator.MoveNext() )
				{
					itemVM = parameterEnumerator.Current;
					
					if ( itemVM.Model == null )
					{
						continue;
					}
				
					// parameter VM maps to SheetManagerParameterReference
					parameterRef = (SheetManagerParameterReference)itemVM.Model;
				
					// Search if parameter reference correspond model property of CRevSheetManagerParameterItemVM
					foundRef = findParameterReference(parameterRef);
				
					// if parameter reference is not found from template, remove from VM
					if ( foundRef == null )
					{
						removeParameters.Add(itemVM);
					}
				}
			
				//if there are parameters to be removed, remove
				foreach ( CRevSheetManagerParameterItemVM removeIter in removeParameters )
				{
					removeParameter = removeIter;
					sheetInfo.parameters.Remove(removeParameter);
				}
			}
		}
		
		/// <summary>
		/// An item is added only when findParameter finds none, so repeated calls create no
		/// duplicates. New items go to the end until sortParameters moves them.
		/// </summary>
		protected void createNewParameters( CRevSheetInfoVM sheetInfo )
		{
			SheetManagerParameterReference parameterData = null;
			CRevSheetManagerParameterItemVM paramItemVM = null;
					
			foreach ( Object parameterIter in m_sheetSetDialogData.parametersReference )
			{
				parameterData = (SheetManagerParameterReference)parameterIter;

				if ( sheetInfo.findParameter(parameterData) == null )
				{
					paramItemVM = new CRevSheetManagerParameterItemVM(parameterData.ParameterReference.Name);
					paramItemVM.Model = parameterData;
					sheetInfo.parameters.Add(paramItemVM);
				}
			}
		}
			
		protected void createNewParameters( List<CRevSheetInfoVM> sheetsInfo )
		{
			CRevSheetInfoVM sheetInfo = null;
			
			foreach ( CRevSheetInfoVM sheetIter in sheetsInfo )
			{
				sheetInfo = sheetIter;
			
				createNewParameters(sheetInfo);
			}
		}
				
		/// <summary>
		/// Checks if parameter is added to template
		/// </summary>
		protected SheetManagerParameterReference findParameterReference( SheetManagerParameterReference sheetRef )
		{
			SheetManagerParameterReference iter = null;
			
			foreach ( SheetManagerParameterReference paramIter in m_sheetSetDialogData.parametersReference )
			{
				iter = paramIter;
				
				if ( iter.ParameterReference.IdentifierString == sheetRef.ParameterReference.IdentifierString )
				{
					return iter;
				}
			}

			return null;
		}

		/// <summary>
		/// Moves each sheet's items into the same order as the reference list. Example: items C, A,
		/// B with references A, B, C. A moves from 1 to 0, giving A, C, B. B moves from 2 to 1,
		/// giving A, B, C. C is already at 2.
		/// </summary>
		protected void sortParameters( List<CRevSheetInfoVM> sheetsInfo )
		{	
			CRevSheetInfoVM sheetInfo = null;
			int index;
			CRevSheetManagerParameterItemVM itemVM;
			SheetManagerParameterReference parameterData = null;
			itemVM = null;
		
			foreach ( CRevSheetInfoVM sheetIter in sheetsInfo )
			{
				sheetInfo = sheetIter;
			
				index = 0;
				
				foreach ( SheetManagerParameterReference refIter in m_sheetSetDialogData.parametersReference )
				{
					parameterData = refIter;
					itemVM = sheetInfo.findParameter(parameterData);

					if ( itemVM != null )
					{
						int currentOrder;
						currentOrder = sheetInfo.parameters.IndexOf(itemVM);
						sheetInfo.parameters.Move(currentOrder, index);
					}
				
					index++;
				}
			}
		}
	
		/// <summary>
		/// One column per view item, in the same order, with duplicates kept. With fetchSheetViews
		/// this gives placed views first, then schedules, then panel schedules.
		/// </summary>
		protected static List<CRevSheetColumn> sheetColumns( ObservableCollection<CRevViewItemVM> sheetViewItems )
		{
			IEnumerator<CRevViewItemVM> iter = null;
				
			List<CRevSheetColumn> columns = null;
			CRevSheetColumn column = null;
			CRevViewItemVM currentViewItem = null;
			
			columns = new List<CRevSheetColumn>();
			
			iter = sheetViewItems.GetEnumerator();
			
			while ( iter.MoveNext() )
			{
				currentViewItem = iter.Current;
				column = new CRevSheetColumn(currentViewItem.view);
				columns.Add(column);
			}
					
			return columns;
		}
	
		/// <summary>
		/// Returns how many columns already carry this name. Example: two columns named N give 2.
		/// </summary>
		protected static int sheetColumnCountByName( string name, List<CRevSheetColumn> columns )
		{
			int columnCount;
			columnCount = 0;
			CRevSheetColumn column = null;
			
			foreach( CRevSheetColumn iter in columns )
			{
				column = iter;
				
				if ( column.name == name )
				{
					columnCount++;
				}
			}
			
			int realOrder = columnCount; 
			
			columnCount++;
			
			return realOrder;
		}

		/// <summary>
		/// When more than one sheet is selected, the view picked in one column is copied to the
		/// same column, found by Id, on every other selected sheet whose picker lists a view with
		/// the same Id. The sender's own picker is skipped. m_selfChange is set for the whole pass
		/// so that picker moves made here do not start another copy.
		/// </summary>
		protected void onMultiCopyViewChanged( object sender, EventArgs args )
		{
			CRevFilteredListCollectionView<CRevViewItemVM> viewItemsLcv;
			viewItemsLcv = null;	

			if ( InUse )
			{
				if ( !m_initOngoing ) 
				{
					if ( !m_selfChange )
					{
						m_selfChange = true;
						
						CRevFilteredListCollectionView<CRevViewItemVM> changedView = null;
						System.Collections.IEnumerator viewIter = null;
						CRevViewItemVM viewItem = null;
						List<CRevSheetInfoVM> selectedSheetsList = null;
						CRevSheetInfoVM selectedSheet = null;
						
						changedView = (CRevFilteredListCollectionView<CRevViewItemVM>)sender;
						
						// With no current item there is nothing to copy. m_selfChange is cleared
						// before returning so later events still run.
						if ( changedView.CurrentItem == null )
						{
							m_selfChange = false;
							return;
						}
						
						CRevViewItemVM selectedView = (CRevViewItemVM)changedView.CurrentItem;
						
						selectedSheetsList = selectedSheets();
	
						if ( selectedSheetsList.Count > 1 )
						{
							int realOrder = changedView.Id;
							
							foreach ( CRevSheetInfoVM sheetItem in selectedSheetsList )
							{
								selectedSheet = sheetItem;
								
								// Sheets with fewer columns than this Id are skipped, as are
								// sheets whose picker lacks the chosen view.
								if ( realOrder >= 0 && realOrder < selectedSheet.views.Count )
								{
									viewItemsLcv = selectedSheet.views[realOrder];
									
									if ( viewItemsLcv.Equals(changedView) )
									{
										continue;
									}
									
									viewIter = ((System.Collections.IEnumerable)viewItemsLcv).GetEnumerator();
									
									while ( viewIter.MoveNext() )
									{	
										viewItem = (CRevViewItemVM)viewIter.Current;
										
										if ( viewItem.Id == selectedView.Id )
										{
											viewItemsLcv.CurrentChanged -= onMultiCopyViewChanged;
											viewItemsLcv.MoveCurrentTo(viewItem);
											viewItemsLcv.CurrentChanged += onMultiCopyViewChanged;
											break;
										}
									}
								}
							}
						}
						
						// Runs whenever a copy pass is not blocked by the guards, even when only
						// one sheet is selected.
						checkAllEditedSheets();
						
						m_selfChange = false;
					}
				}
			}
		}
		
		/// <summary>
		/// Does nothing while the dialog is not in use or is still initializing. Otherwise it
		/// rechecks the edited state of the selected rows only.
		/// </summary>
		protected void onViewChanged( object sender, EventArgs args )
		{
			CRevSheetInfoVM sheetItem = null;
			
			if ( !InUse )
			{
				return;
			}
			
			if ( m_initOngoing )
			{
				return;
			}
			
			List<CRevSheetInfoVM> selectedSheetsList = selectedSheets();

			// Check sheet edited state from whole list
			foreach ( CRevSheetInfoVM sheetIter in selectedSheetsList )
			{			
				sheetItem = sheetIter;
			
				sheetItem.checkEdited();
			}
		}

		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// Both handlers are removed from every picker, because createViews attaches one or the
		/// other depending on column type.
		/// </summary>
		void releaseViewEvents()
		{
			CRevSheetInfoVM currentSheet = null;
			CRevFilteredListCollectionView<CRevViewItemVM> currentView = null;
			foreach ( CRevSheetInfoVM sheetItem in sheetItems )
			{
				currentSheet = (CRevSheetInfoVM)sheetItem;
				foreach ( CRevFilteredListCollectionView<CRevViewItemVM> viewItem in currentSheet.views )
				{
					currentView = viewItem;
					currentView.ItemSelected -= onViewChanged;
					currentView.ItemSelected -= onMultiCopyViewChanged;
				}
			}
		}

		#endregion
		
		#region Private Fields & Properties
		
		/// <summary>
		/// Set by init. Holds the project sheets, views, schedules and parameter references that
		/// every lookup in this class reads.
		/// </summary>
		protected CRevSheetSetDialogData m_sheetSetDialogData;
		
		/// Common for Sheets: make sure filtered view changed events does not get triggered multiple times
		protected bool m_selfChange;
	
		/// Common for Sheets: Key = Revit view type, Value = list of Revit views based on view type
		protected Dictionary<ViewType, List<CRevViewItemVM>> m_viewItemsByViewType;
	
		/// Common for Sheets: key = element id, value = CRevViewItemVM
		protected Dictionary<long, CRevViewItemVM> m_viewItemsDict;

		/// Common for Sheets: Used to prevent edited sheet change caused by control data changes
		protected bool m_initOngoing;

		#endregion
	}
}
