/*
 * View model for the section box dialog. Each property is stored in WindowVM's property bag under
 * its own name. When the window loads, the first view is chosen if none is current.
 * updateNewViewSettings then proposes a free new view name and preselects the chosen view's
 * template. OK is enabled only when a view and an offset are set, the new view name passes
 * m_modelData's check, and the base property validation succeeds. OnValidate sends newViewName to
 * m_modelData and every other property to the base.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Windows.Data;
using System.Windows;
using View = Autodesk.Revit.DB.View;


namespace Welvidor.BelviLix.ViewModels
{
	[System.Reflection.DefaultMember("Item")]
	public partial class CRev3DSectionBoxVM : WindowVM
	{
		private RelayCommand m_okButtonClickedCmd;
		protected CRev3DSectionBoxDialogData m_modelData;

		public RelayCommand okButtonClickedCmd
		{
			get { return m_okButtonClickedCmd; }
			set { m_okButtonClickedCmd = value; }
		}

		/// <summary>
		/// The CurrentItem of this collection, a SimpleItemVM, is what updateNewViewSettings reads
		/// to find the model view.
		/// </summary>
		public virtual ListCollectionView views
		{
			get {
				ListCollectionView listCollectionView = base.PropertyValue<ListCollectionView>("views");
				return listCollectionView;
			}
		}

		public virtual ListCollectionView templateViews
		{
			get {
				ListCollectionView listCollectionView = base.PropertyValue<ListCollectionView>("templateViews");
				return listCollectionView;
			}
		}

		/// @brief Property selectedView. Name of the chosen model view; OK needs one.
		public virtual String selectedView
		{
			get { return base.PropertyValue<String>("selectedView"); }
			set { base.SetPropertyValue<String>("selectedView", value); }
		}

		/// @brief Property selectedTemplateView. Bound to template views selection combobox.
		public virtual String selectedTemplateView
		{
			get {
				String str = base.PropertyValue<String>("selectedTemplateView");
				return str;
			}
			set { base.SetPropertyValue<String>("selectedTemplateView", value); }
		}

		/// @brief Property selectedOffset. Bound to selectedOffset edit boxes.
		[RestorableProperty]
		[Range( -999999, 999999 )]
		public virtual String selectedOffset
		{
			get {
				String str = base.PropertyValue<String>("selectedOffset");
				return str;
			}
			set { base.SetPropertyValue<String>("selectedOffset", value); }
		}

		/// @brief Property isTileViewsChecked. Bound to arrange checkbox.
		[RestorableProperty]
		public virtual bool isTileViewsChecked
		{
			get {
				bool flag = base.PropertyValue<bool>( "isTileViewsChecked" );
				return flag;
			}
			set { base.SetPropertyValue<bool>( "isTileViewsChecked", value ); }
		}

		/// @brief Property isCreateNewViewChecked. Bound to create a new view checkbox.
		[RestorableProperty]
		public virtual bool isCreateNewViewChecked
		{
			get {
				bool flag = base.PropertyValue<bool>( "isCreateNewViewChecked" );
				return flag;
			}
			set { base.SetPropertyValue<bool>( "isCreateNewViewChecked", value ); }
		}

		/// @brief Property newViewName. Bound to new view name edit box.
		public virtual String newViewName
		{
			get {
				String str = base.PropertyValue<String>( "newViewName" );
				return str;
			}
			set { base.SetPropertyValue<String>( "newViewName", value ); }
		}

		/// @brief Window been loaded. Find selected view inside the modelside view collection.
		public override void OnWindowLoaded()
		{
			// A choice is made only when nothing is current. selectedView is first cleared to "",
			// so an empty list leaves it empty and OK disabled. Otherwise it takes the first
			// item's Text1, for example A when the list holds A and B.
			if( views.CurrentItem == null )
			{
				selectedView = "";

				foreach( SimpleItemVM item in views )
				{
					selectedView = item.Text1;
					break;
				}
			}

			// Runs before the base handler, so the proposed name and template are set by the time
			// the base finishes loading.
			updateNewViewSettings();

			base.OnWindowLoaded();
		}

		protected bool canOkClickedExecute( object dmy ) //!< [MarshalAs( UnmanagedType.U1 )]
		{
			// b is true, so the checks below reject a selectedView or selectedOffset that is null
			// or empty.
			bool b = true;
			bool ret;
			if( base.InUse == false )
			{
				// When the window is not in use, OK is allowed without any of the checks below.
				ret = true;
			}
			else if( string.IsNullOrEmpty( selectedView ) == b )
			{
				ret = false;
			}
			else if( string.IsNullOrEmpty( selectedOffset ) == b )
			{
				ret = false;
			}
			else if( string.IsNullOrEmpty( OnValidate( "newViewName" ) ) == false )
			{
				ret = false;
			}
			else
			{
				// Reached only after the view, offset and name checks pass.
				ret = ValidateProperties();
			}
			return ret;
		}

		public override String OnValidate( String propertyName )
		{
			String ret;

			if( propertyName == "newViewName" )
			{
				String message;

				// validateViewName returns null for an acceptable name, and a message for a blank
				// name or one that matches a non-template 3D view's name. A message here disables
				// OK.
				message = m_modelData.validateViewName( newViewName );

				ret = message;
			}
			else
			{
				ret = base.OnValidate(propertyName);
			}
			return ret;
		}

		protected void updateNewViewSettings()
		{
			CRevView      view      = null;
			String        str       = null;

			View modelView = null;
			View templateView = null;

			SimpleItemVM item       = null;

			// The do/while(false) lets each break skip the remaining steps. If there is no list,
			// no current item, or no view for the id, newViewName and selectedTemplateView are
			// left unchanged.
			do
			{
				if( views == null )
				{
					break;
				}

				if( views.CurrentItem == null )
				{
					break;
				}

				item = (SimpleItemVM)views.CurrentItem;

				// item.Id is taken as a Revit element id. view returns null when the document has
				// no element with that id.
				modelView = m_modelData.view( item.Id );
				if( modelView == null )
				{
					break;
				}

				// For a model view named "Level 1" this gives "Level 1 Section Box", or "Level 1
				// Section Box (2)" if that name is taken, and so on.
				newViewName = m_modelData.defaultViewName( modelView.Name );

				str = null;

				// The wrapper is disposed in finally, which also runs when the break below leaves
				// the try block.
				CRevView created = new CRevView( modelView );
				try
				{
					view         = created;
					templateView = view.templateView();
					if( templateView != null )
					{
						str = templateView.Name;
					}

					if( str != null )
					{
						selectedTemplateView = str;
						break;
					}

					// Reached only when the view has no template, so the template selection is
					// cleared.
					selectedTemplateView = "";
					
				}
				finally
				{
					view.Dispose();
				}
			}
			while( false );
		}
	}
}
